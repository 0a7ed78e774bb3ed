/*
 * Wraps one dynamic WFP engine handle behind IWfpSession; Open creates it and Dispose closes it.
 * Every native call goes through Check, which turns a nonzero status into a Win32Exception. Begin,
 * Commit and Abort bracket a transaction on the handle. Each filter added by AddFilter names
 * ProviderKey and SublayerKey, so AddProviderAndSublayer has to run before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace MivoRa.Firewall.Native;

internal sealed unsafe class WfpSession : IWfpSession
{
    private const string Name = "MivoRa";

    /// <summary>
    /// Fixed keys tie every provider, sublayer and filter added here to this program.
    /// </summary>
    public static readonly Guid ProviderKey = new("a58975ed-d1b8-4ca0-a53c-86db1543d4c0");
    public static readonly Guid SublayerKey = new("bf7a393e-108c-4a70-b7f2-0ab6eadf5f09");

    /// <summary>
    /// Native engine handle, zero once disposed.
    /// </summary>
    private nint engine;

    private WfpSession(nint engine) => this.engine = engine;

    public static unsafe IWfpSession Open()
    {
        nint engine;
        fixed (char* name = Name)
        {
            var session = new FWPM_SESSION0
            {
                displayData = new() { name = name },
                flags = Fwpuclnt.FWPM_SESSION_FLAG_DYNAMIC,
                // Servers is null, so the call is local. Dynamic: a crash releases the filters.
            };
            // A null server name opens the local engine, and on failure Check throws before any
            // WfpSession exists, so there is nothing to dispose.
            Check(Fwpuclnt.FwpmEngineOpen0(null, Fwpuclnt.RPC_C_AUTHN_WINNT, null, &session, &engine), "FwpmEngineOpen0");
        }
        return new WfpSession(engine);
    }

    public void Begin() => Check(Fwpuclnt.FwpmTransactionBegin0(engine, 0), "FwpmTransactionBegin0");
    public void Commit() => Check(Fwpuclnt.FwpmTransactionCommit0(engine), "FwpmTransactionCommit0");
    public void Abort() => Check(Fwpuclnt.FwpmTransactionAbort0(engine), "FwpmTransactionAbort0");

    public unsafe void AddProviderAndSublayer()
    {
        // The key is copied to a local because the sublayer needs its address, and a static
        // readonly field cannot supply one.
        var provider = ProviderKey;
        fixed (char* name = Name)
        {
            var providerEntry = new FWPM_PROVIDER0 { providerKey = provider, displayData = new() { name = name } };
            Check(Fwpuclnt.FwpmProviderAdd0(engine, &providerEntry, null), "FwpmProviderAdd0");

            // Maximum weight puts this sublayer ahead of lower-weighted sublayers, and providerKey
            // points at the local copy made above.
            var subLayer = new FWPM_SUBLAYER0
            {
                subLayerKey = SublayerKey,
                displayData = new() { name = name },
                providerKey = &provider,
                weight = ushort.MaxValue,
            };
            Check(Fwpuclnt.FwpmSubLayerAdd0(engine, &subLayer, null), "FwpmSubLayerAdd0");
        }
    }

    public unsafe ulong AddFilter(FilterSpec filter)
    {
        var conditions = WfpEncoding.Conditions(filter);
        var list = stackalloc FWPM_FILTER_CONDITION0[conditions.Count];
        // Sixteen scratch bytes per condition hold a UInt64 value or an IPv6 address that the
        // native value must point to; this stack memory lasts until AddFilter returns, which
        // covers the FwpmFilterAdd0 call.
        var scalars = stackalloc byte[16 * conditions.Count];
        FWP_BYTE_BLOB* appId = null;
        try
        {
            for (var i = 0; i < conditions.Count; i++)
            {
                var c = conditions[i];
                var scalar = scalars + 16 * i;
                var value = c.Value;
                // Example: a LUID condition has its ulong copied into its scratch slot, and value
                // becomes that slot's address.
                if (c.Type == FwpType.UInt64)
                {
                    *(long*)scalar = (long)c.Value;
                    value = (ulong)scalar;
                }
                else if (c.Type == FwpType.ByteArray16)
                {
                    c.Bytes!.CopyTo(new Span<byte>(scalar, 16));
                    value = (ulong)scalar;
                }
                else if (c.Type == FwpType.ByteBlob)
                {
                    // Conditions yields at most one app condition, so one appId slot suffices, and
                    // the blob is freed in the finally block.
                    Check(Fwpuclnt.FwpmGetAppIdFromFileName0(c.App!, &appId), $"FwpmGetAppIdFromFileName0 ({c.App})");
                    value = (ulong)appId;
                }

                // UInt8, UInt16 and UInt32 values fall through with value unchanged and are
                // carried inline.
                list[i] = new()
                {
                    fieldKey = c.Field,
                    matchType = c.Match,
                    conditionValue = new() { type = c.Type, value = value },
                };
            }

            var provider = ProviderKey;
            fixed (char* name = filter.Name)
            {
                // With zero conditions the filter gets a null condition array, so it matches all
                // traffic at its layer.
                var entry = new FWPM_FILTER0
                {
                    displayData = new() { name = name },
                    providerKey = &provider,
                    layerKey = WfpEncoding.Layer(filter.Layer),
                    subLayerKey = SublayerKey,
                    weight = new() { type = FwpType.UInt8, value = filter.Weight },
                    numFilterConditions = (uint)conditions.Count,
                    filterCondition = conditions.Count == 0 ? null : list,
                    action = new()
                    {
                        type = filter.Action == FilterAction.Block ? Fwpuclnt.FWP_ACTION_BLOCK : Fwpuclnt.FWP_ACTION_PERMIT,
                    },
                };

                ulong id;
                Check(Fwpuclnt.FwpmFilterAdd0(engine, &entry, null, &id), $"FwpmFilterAdd0 ({filter})");
                return id;
            }
        }
        finally
        {
            // Runs after the add succeeds or throws, so the platform-allocated blob is released
            // whenever one was obtained.
            if (appId is not null)
                Fwpuclnt.FwpmFreeMemory0((void**)&appId);
        }
    }

    public void DeleteFilter(ulong id) =>
        Check(Fwpuclnt.FwpmFilterDeleteById0(engine, id), $"FwpmFilterDeleteById0 ({id})");

    public void Dispose()
    {
        // Repeated calls return here, and the close status is not checked.
        if (engine == 0)
            return;
        Fwpuclnt.FwpmEngineClose0(engine);
        engine = 0;
    }

    /// <summary>
    /// Example: a result of 5 reads as 0x00000005 in the exception message.
    /// </summary>
    private static void Check(uint result, string call)
    {
        if (result != 0)
            throw new Win32Exception((int)result, $"{call} failed: 0x{result:X8}");
    }
}
