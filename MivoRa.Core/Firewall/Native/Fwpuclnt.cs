/*
 * Source-generated P/Invoke bindings to the Windows Filtering Platform user-mode library
 * fwpuclnt.dll. They cover opening and closing the engine, transactions, creating a provider,
 * sublayer and filters, deleting filters by id, app-id lookup and freeing returned memory. Each
 * binding except FwpmFreeMemory0 returns a status code where zero means success. The constants are
 * the numeric values placed in session flags, filter actions and condition values.
 */
using System.Runtime.InteropServices;

namespace MivoRa.Firewall.Native;

internal static partial class Fwpuclnt
{
    private const string Dll = "fwpuclnt.dll";

    public const uint RPC_C_AUTHN_WINNT = 10;
    /// <summary>
    /// Objects added through a dynamic session are removed when its engine handle closes.
    /// </summary>
    public const uint FWPM_SESSION_FLAG_DYNAMIC = 0x00000001;
    public const uint FWP_ACTION_BLOCK = 0x00001001;
    public const uint FWP_ACTION_PERMIT = 0x00001002;
    /// <summary>
    /// Bit tested against the condition-flags field to match loopback traffic.
    /// </summary>
    public const uint FWP_CONDITION_FLAG_IS_LOOPBACK = 0x00000001;

    [LibraryImport(Dll)]
    public static unsafe partial uint FwpmEngineOpen0(
        char* serverName, uint authnService, void* authIdentity,
        FWPM_SESSION0* session, nint* engineHandle);

    [LibraryImport(Dll)]
    public static partial uint FwpmEngineClose0(nint engineHandle);

    [LibraryImport(Dll)]
    public static partial uint FwpmTransactionBegin0(nint engineHandle, uint flags);

    [LibraryImport(Dll)]
    public static partial uint FwpmTransactionCommit0(nint engineHandle);

    [LibraryImport(Dll)]
    public static partial uint FwpmTransactionAbort0(nint engineHandle);

    [LibraryImport(Dll)]
    public static unsafe partial uint FwpmProviderAdd0(
        nint engineHandle, FWPM_PROVIDER0* provider, void* sd);

    [LibraryImport(Dll)]
    public static unsafe partial uint FwpmSubLayerAdd0(
        nint engineHandle, FWPM_SUBLAYER0* subLayer, void* sd);

    [LibraryImport(Dll)]
    public static unsafe partial uint FwpmFilterAdd0(
        nint engineHandle, FWPM_FILTER0* filter, void* sd, ulong* id);

    [LibraryImport(Dll)]
    public static partial uint FwpmFilterDeleteById0(nint engineHandle, ulong id);

    [LibraryImport(Dll)]
    public static unsafe partial void FwpmFreeMemory0(void** p);

    /// <summary>
    /// Strings are marshalled as UTF-16, and the app-id blob written to appId is allocated by the
    /// platform and must be released with FwpmFreeMemory0.
    /// </summary>
    [LibraryImport(Dll, StringMarshalling = StringMarshalling.Utf16)]
    public static unsafe partial uint FwpmGetAppIdFromFileName0(
        string fileName, FWP_BYTE_BLOB** appId);
}
