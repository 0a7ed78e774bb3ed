/*
 * Wraps the Windows IP Helper calls that configure a tunnel interface and find the physical
 * default route. Each native write builds a row through the matching Initialize function, fills
 * only the fields it needs and passes the row by pointer. Results go through Check, which throws
 * Win32Exception. Some results count as success instead: a duplicate on create, a missing entry on
 * delete, and ERROR_NOT_FOUND for IPv6 on a host without IPv6.
 */
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace MivoRa.Tunnel.Windows.Native;

/// <summary>
/// Mirrors the native SOCKADDR_INET union, where both forms share the family word. The IPv4 address
/// sits at offset 4, and the IPv6 address at offset 8 after four bytes of flow info, with its scope
/// id at 24.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 28)]
internal struct SockAddrInet
{
    public const ushort AfInet = 2;
    public const ushort AfInet6 = 23;

    [FieldOffset(0)]
    public ushort Family;

    [FieldOffset(2)]
    public ushort Port;

    [FieldOffset(4)]
    public uint V4;

    [FieldOffset(8)]
    public Bytes16 V6;

    [FieldOffset(24)]
    public uint ScopeId;

    public static SockAddrInet From(IPAddress address)
    {
        var bytes = address.GetAddressBytes();
        var value = new SockAddrInet();
        if (address.AddressFamily == AddressFamily.InterNetwork)
        {
            value.Family = AfInet;
            value.V4 = MemoryMarshal.Read<uint>(bytes);
        }
        else
        {
            value.Family = AfInet6;
            bytes.CopyTo(value.V6);
            value.ScopeId = (uint)address.ScopeId;
        }

        return value;
    }

    public readonly IPAddress ToAddress()
    {
        if (Family == AfInet)
        {
            var value = V4;
            return new IPAddress(MemoryMarshal.AsBytes(new ReadOnlySpan<uint>(in value)));
        }

        var v6 = V6;
        return new IPAddress(v6, ScopeId);
    }
}

[StructLayout(LayoutKind.Sequential)]
internal struct MibTcpRowOwnerPid
{
    public uint State;
    public uint LocalAddr;
    public uint LocalPort;
    public uint RemoteAddr;
    public uint RemotePort;
    public uint OwningPid;

    /// <summary>
    /// Swaps the two low bytes to turn the network-order port into a host number, so a LocalPort of
    /// 0x5000 gives 80; the upper two bytes are ignored.
    /// </summary>
    public readonly int Port => (((int)LocalPort & 0xFF) << 8) | ((int)(LocalPort >> 8) & 0xFF);
}

// The IP Helper API.
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed partial class IpHelper : IIpHelper
{
    private const uint NoError = 0;
    private const uint ErrorNotFound = 1168;
    private const uint ErrorInvalidParameter = 87;
    private const uint ErrorObjectAlreadyExists = 5010;
    private const uint DnsSettingsVersion1 = 1;
    private const ulong DnsSettingNameServer = 2;
    private const ulong DnsSettingIpv6 = 1;

    public unsafe void AddAddress(ulong luid, IPAddress address, int prefixLength)
    {
        var row = new MibUnicastIpAddressRow();
        InitializeUnicastIpAddressEntry(&row);
        row.Address = SockAddrInet.From(address);
        row.InterfaceLuid = luid;
        row.OnLinkPrefixLength = (byte)prefixLength;
        // DAD is pointless on a negotiated, authenticated tunnel — and on the
        // wintun interface it completes asynchronously, which leaves the
        // address stuck in Tentative for a while.
        row.DadState = MibUnicastIpAddressRow.DadStatePreferred;

        var error = CreateUnicastIpAddressEntry(&row);
        // An address that already exists counts as success, so calling again after a partial setup
        // is harmless.
        if (error == ErrorObjectAlreadyExists || NoIpv6(address.AddressFamily, error))
        {
            return;
        }

        Check(error, $"CreateUnicastIpAddressEntry {address}/{prefixLength}");
    }

    public unsafe void DeleteAddress(ulong luid, IPAddress address)
    {
        var row = new MibUnicastIpAddressRow();
        InitializeUnicastIpAddressEntry(&row);
        row.Address = SockAddrInet.From(address);
        row.InterfaceLuid = luid;
        var error = DeleteUnicastIpAddressEntry(&row);
        // Both codes mean there is nothing to remove, so deleting twice does not throw.
        if (error == ErrorInvalidParameter || error == ErrorNotFound)
        {
            return;
        }

        Check(error, $"DeleteUnicastIpAddressEntry {address}");
    }

    public unsafe void SetInterface(ulong luid, AddressFamily family, int mtu, int metric)
    {
        var row = new MibIpInterfaceRow();
        InitializeIpInterfaceEntry(&row);
        row.Family = FamilyWord(family);
        row.InterfaceLuid = luid;

        // Reads the current row first so the Set call writes every other field back unchanged and
        // only metric and MTU differ.
        var error = GetIpInterfaceEntry(&row);
        if (NoIpv6(family, error))
        {
            return;
        }

        Check(error, $"GetIpInterfaceEntry {family}");

        // Turning automatic metric off makes the explicit Metric take effect instead of one
        // Windows derives from link speed.
        row.UseAutomaticMetric = 0;
        row.Metric = (uint)metric;
        row.NlMtu = (uint)mtu;
        if (family == AddressFamily.InterNetwork)
        {
            // The row read back can carry a nonzero site prefix length, which SetIpInterfaceEntry
            // rejects for IPv4 rows.
            row.SitePrefixLength = 0;
        }

        Check(SetIpInterfaceEntry(&row), $"SetIpInterfaceEntry {family}");
    }

    public unsafe void SetDns(Guid interfaceId, IReadOnlyList<IPAddress> servers)
    {
        foreach (var family in new[] { AddressFamily.InterNetwork, AddressFamily.InterNetworkV6 })
        {
            var pointer = Marshal.StringToHGlobalUni(string.Join(",", servers.Where(s => s.AddressFamily == family)));

            try
            {
                var settings = new DnsInterfaceSettings
                {
                    Version = DnsSettingsVersion1,
                    Flags = DnsSettingNameServer | (family == AddressFamily.InterNetworkV6 ? DnsSettingIpv6 : 0),
                    NameServer = pointer,
                };

                var error = SetInterfaceDnsSettings(interfaceId, &settings);
                if (NoIpv6(family, error))
                {
                    continue;
                }

                Check(error, $"SetInterfaceDnsSettings {family}");
            }
            finally
            {
                // The native string is freed on every exit from the pass, including the continue
                // for a missing IPv6 stack and an exception from Check.
                Marshal.FreeHGlobal(pointer);
            }
        }
    }

    public unsafe PhysicalRoute? PhysicalDefault(AddressFamily family, ulong tunnel)
    {
        nint table;
        var status = GetIpForwardTable2(FamilyWord(family), &table);
        Check(status, "GetIpForwardTable2");

        try
        {
            // The table starts with a four-byte entry count, and the rows begin at offset 8
            // because they are 8-byte aligned.
            var count = *(uint*)table;
            var rows = (MibIpForwardRow2*)((byte*)table + 8);
            PhysicalRoute? best = null;
            var bestMetric = ulong.MaxValue;
            for (var i = 0u; i < count; i++)
            {
                var row = rows[i];
                // Only default routes (prefix length 0) qualify, and those through the tunnel
                // itself or a loopback interface are skipped so the tunnel never selects itself.
                if (row.DestinationPrefix.PrefixLength != 0 || row.InterfaceLuid == tunnel || row.Loopback != 0)
                {
                    continue;
                }

                var iface = new MibIpInterfaceRow();
                InitializeIpInterfaceEntry(&iface);
                iface.Family = FamilyWord(family);
                iface.InterfaceLuid = row.InterfaceLuid;
                // Interfaces that cannot be read or are not connected are skipped, so a default
                // route left on an unplugged adapter is ignored.
                if (GetIpInterfaceEntry(&iface) != NoError || iface.Connected == 0)
                {
                    continue;
                }

                // Effective cost is route metric plus interface metric: route 0 on an interface of
                // 25 (cost 25) beats route 10 on 35 (cost 45). Ties keep the earlier row because
                // the comparison is strict.
                var metric = (ulong)row.Metric + iface.Metric;
                if (metric < bestMetric)
                {
                    bestMetric = metric;
                    best = new PhysicalRoute(row.InterfaceLuid, row.NextHop.ToAddress());
                }
            }

            return best;
        }
        finally
        {
            // Only reached once the table exists, because a failed GetIpForwardTable2 throws in
            // Check before the try.
            FreeMibTable(table);
        }
    }

    public unsafe void AddRoute(Route route)
    {
        var row = Row(route);
        var error = CreateIpForwardEntry2(&row);
        if (error == ErrorObjectAlreadyExists || NoIpv6(route.Destination.AddressFamily, error))
        {
            return;
        }

        Check(error, $"CreateIpForwardEntry2 {route.Destination}/{route.PrefixLength}");
    }

    public unsafe bool DeleteRoute(Route route)
    {
        var row = Row(route);
        // Any failure, including a route that is already gone, is reported as false rather than
        // thrown.
        return DeleteIpForwardEntry2(&row) == NoError;
    }

    /// <summary>
    /// Matches the adapter by its braced GUID string, the form NetworkInterface.Id uses on Windows.
    /// An adapter that is gone yields zeros, and Packets counts received unicast packets only.
    /// </summary>
    public (long Received, long Packets, long Sent) Counters(Guid interfaceId)
    {
        var id = interfaceId.ToString("B");
        var nic = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(n => string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase));
        if (nic == null)
        {
            return (0, 0, 0);
        }

        var stats = nic.GetIPStatistics();
        return (stats.BytesReceived, stats.UnicastPacketsReceived, stats.BytesSent);
    }

    public bool LinkUp(Guid interfaceId)
    {
        var id = interfaceId.ToString("B");
        return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase) &&
            n.OperationalStatus == OperationalStatus.Up);
    }

    public bool Present(Guid interfaceId)
    {
        var id = interfaceId.ToString("B");
        return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase));
    }

    public static unsafe Guid InterfaceId(ulong luid)
    {
        Guid guid;
        Check(ConvertInterfaceLuidToGuid(&luid, &guid), "ConvertInterfaceLuidToGuid");
        return guid;
    }

    private static unsafe MibIpForwardRow2 Row(Route route)
    {
        var row = new MibIpForwardRow2();
        InitializeIpForwardEntry(&row);
        row.InterfaceLuid = route.Luid;
        row.DestinationPrefix.Prefix = SockAddrInet.From(route.Destination);
        row.DestinationPrefix.PrefixLength = (byte)route.PrefixLength;
        row.NextHop = SockAddrInet.From(route.NextHop);
        // With a route metric of 0, the interface metric set by SetInterface is the whole cost.
        row.Metric = 0;
        row.Protocol = MibIpForwardRow2.ProtocolNetmgmt; // MIB_IPPROTO_NETMGMT — it is management, not a routing protocol.
        return row;
    }

    // "This machine has no IPv6" is IPv4-only operation, not a failure.
    private static bool NoIpv6(AddressFamily family, uint error) =>
        family == AddressFamily.InterNetworkV6 && error == ErrorNotFound;

    private static ushort FamilyWord(AddressFamily family) => family == AddressFamily.InterNetwork
        ? SockAddrInet.AfInet
        : SockAddrInet.AfInet6;

    private static void Check(uint error, string call)
    {
        if (error != NoError)
        {
            // The message pairs the failing call and its arguments with the system text for the
            // code, while NativeErrorCode keeps the raw value.
            throw new Win32Exception((int)error, $"{call}: {new Win32Exception((int)error).Message}");
        }
    }
}
