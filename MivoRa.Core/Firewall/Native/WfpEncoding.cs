/*
 * Translates a FilterSpec into WFP layer keys and filter conditions. Layer maps each FilterLayer
 * to its layer GUID. Conditions turns each set property of the spec into one WfpCondition and
 * checks that a remote address matches the layer's IP family. Scalars sit in Value, IPv6 addresses
 * in Bytes and executable paths in App, and WfpSession.AddFilter later turns the 64-bit and byte
 * values into native pointers.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace MivoRa.Firewall.Native;

/// <summary>
/// Value holds the inline scalar and stays 0 for ByteArray16 and ByteBlob, whose data live in Bytes
/// or App instead.
/// </summary>
internal readonly record struct WfpCondition(Guid Field, FwpMatch Match, FwpType Type, ulong Value,
    byte[]? Bytes = null, string? App = null);

internal static class WfpEncoding
{
    // fwpmu.h.
    private static readonly Guid AleAuthConnectV4 = new("c38d57d1-05a7-4c33-904f-7fbceee60e82");
    private static readonly Guid AleAuthConnectV6 = new("4a72393b-319f-44bc-84c3-ba54dcb3b6b4");
    private static readonly Guid AleResourceAssignmentV4 = new("1247d66d-0b60-4a15-8d44-7155d0f53a0c");
    private static readonly Guid AleResourceAssignmentV6 = new("55a650e1-5f0a-4eca-a653-88f53b26aa8c");
    private static readonly Guid AleAuthListenV4 = new("88bb5dad-76d7-4227-9c71-df0a3ed7be7e");
    private static readonly Guid AleAuthListenV6 = new("7ac9de24-17dd-4814-b4bd-a9fbc95a321b");

    // FWPM_CONDITION_ALE_*
    private static readonly Guid AleAppId = new("d78e1e87-8644-4ea5-9437-d809ecefc971");

    // FWPM_CONDITION_*
    private static readonly Guid ConditionFlags = new("632ce23b-5167-435c-86d7-e903684aa80c");
    private static readonly Guid IpLocalInterface = new("4cd62a49-59c3-4969-b7f3-bda5d32890a4");
    private static readonly Guid IpRemoteAddress = new("b235ae9a-1d64-49b8-a44c-5ff3d9095045");
    private static readonly Guid IpProtocol = new("3971ef2b-623e-4f9a-8cb1-6e79b806b9a7");
    private static readonly Guid IpLocalPort = new("0c1ba1af-5765-453f-af22-a8f791ac775b");
    private static readonly Guid IpRemotePort = new("c35a604d-d22b-4e1a-91b4-68f674ee674b");

    /// <summary>
    /// Any FilterLayer outside the six listed throws ArgumentOutOfRangeException.
    /// </summary>
    public static Guid Layer(FilterLayer layer) => layer switch
    {
        FilterLayer.ConnectV4 => AleAuthConnectV4,
        FilterLayer.ConnectV6 => AleAuthConnectV6,
        FilterLayer.BindV4 => AleResourceAssignmentV4,
        FilterLayer.BindV6 => AleResourceAssignmentV6,
        FilterLayer.ListenV4 => AleAuthListenV4,
        FilterLayer.ListenV6 => AleAuthListenV6,
        _ => throw new ArgumentOutOfRangeException(nameof(layer), layer, null),
    };

    /// <summary>
    /// Conditions come in a fixed order, and a spec with no properties set yields an empty list,
    /// which AddFilter sends as a filter with no conditions.
    /// </summary>
    public static IReadOnlyList<WfpCondition> Conditions(FilterSpec filter)
    {
        var list = new List<WfpCondition>();
        // Value stays 0 for the app condition, because AddFilter resolves the path into an app-id
        // blob.
        if (filter.App is { } app)
            list.Add(new(AleAppId, FwpMatch.Equal, FwpType.ByteBlob, 0, null, app));
        // FlagsAllSet with only the loopback bit matches traffic whose flags include loopback,
        // whatever other flags are set.
        if (filter.Loopback)
            list.Add(new(ConditionFlags, FwpMatch.FlagsAllSet, FwpType.UInt32,
                Fwpuclnt.FWP_CONDITION_FLAG_IS_LOOPBACK));
        if (filter.LocalInterface is { } luid)
            list.Add(new(IpLocalInterface, FwpMatch.Equal, FwpType.UInt64, luid));
        if (filter.RemoteAddress is { } address)
            list.Add(Address(filter.Layer, address));
        if (filter.Protocol is { } protocol)
            list.Add(new(IpProtocol, FwpMatch.Equal, FwpType.UInt8, protocol));
        if (filter.LocalPort is { } localPort)
            list.Add(new(IpLocalPort, FwpMatch.Equal, FwpType.UInt16, localPort));
        if (filter.RemotePort is { } remotePort)
            list.Add(new(IpRemotePort, FwpMatch.Equal, FwpType.UInt16, remotePort));
        return list;
    }

    private static WfpCondition Address(FilterLayer layer, IPAddress address)
    {
        // WFP compares using the layer's native representation; an IPv4 literal on
        // the V6 layer matches nothing and blocks the traffic it was meant to allow.
        var wanted = layer is FilterLayer.ConnectV4 or FilterLayer.BindV4 or FilterLayer.ListenV4
            ? AddressFamily.InterNetwork : AddressFamily.InterNetworkV6;
        // Example: ::1 passed with ConnectV4 throws here instead of producing a filter.
        if (address.AddressFamily != wanted)
            throw new ArgumentException($"{address} does not belong to {layer}", nameof(address));

        var bytes = address.GetAddressBytes();
        return wanted == AddressFamily.InterNetwork
            ? new(IpRemoteAddress, FwpMatch.Equal, FwpType.UInt32,
                BinaryPrimitives.ReadUInt32BigEndian(bytes)) // host order; WFP compares numerically
            : new(IpRemoteAddress, FwpMatch.Equal, FwpType.ByteArray16, 0, bytes);
    }
}
