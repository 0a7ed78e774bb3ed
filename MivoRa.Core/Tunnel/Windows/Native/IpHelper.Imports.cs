/*
 * Declares the iphlpapi.dll entry points that IpHelper calls: Initialize functions that fill a
 * native row with defaults before create, delete or get, and get/set pairs for addresses,
 * interfaces and routes. Also the forward-table query with its matching free, DNS server
 * assignment by interface GUID, and LUID-to-GUID conversion. The uint results are Win32 error
 * codes, with zero meaning success.
 */
using System.Runtime.InteropServices;

namespace MivoRa.Tunnel.Windows.Native;

#pragma warning disable CA1401, CA2101
public sealed partial class IpHelper
{
    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe void InitializeUnicastIpAddressEntry(MibUnicastIpAddressRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint CreateUnicastIpAddressEntry(MibUnicastIpAddressRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint DeleteUnicastIpAddressEntry(MibUnicastIpAddressRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe void InitializeIpInterfaceEntry(MibIpInterfaceRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint GetIpInterfaceEntry(MibIpInterfaceRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint SetIpInterfaceEntry(MibIpInterfaceRow* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe void InitializeIpForwardEntry(MibIpForwardRow2* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint CreateIpForwardEntry2(MibIpForwardRow2* row);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint DeleteIpForwardEntry2(MibIpForwardRow2* row);

    /// <summary>
    /// The function allocates the table itself and writes its address through the pointer, and that
    /// memory has to be released through FreeMibTable.
    /// </summary>
    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint GetIpForwardTable2(ushort family, nint* table);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern void FreeMibTable(nint memory);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint SetInterfaceDnsSettings(Guid interfaceId, DnsInterfaceSettings* settings);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint ConvertInterfaceLuidToGuid(ulong* luid, Guid* guid);
}
