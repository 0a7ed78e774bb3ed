/*
 * Finds the machine's physical network by asking the IP helper for the best default route that
 * avoids the tunnel, then matching that route's LUID to a .NET NetworkInterface. Through that
 * interface it resolves names against the interface's own IPv4 DNS servers and opens TCP
 * connections pinned to it. It also describes the interface as an Access record. The lookup is not
 * cached, so each call that needs it follows current routes.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows.Native;

// The underlying network, resolved through the routing table — never assumed.
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class PhysicalNetwork(IIpHelper ip) : IPhysicalNetwork
{
    /// <summary>
    /// IP_UNICAST_IF, the socket option that pins outgoing traffic to one interface index.
    /// </summary>
    private const int IpUnicastIf = 31;
    public const int LookupTimeoutMs = 5000;
    private sealed record Interface(NetworkInterface Nic, ulong Luid);

    public async Task<IPAddress?> Resolve(string host, ulong tunnel, CancellationToken ct)
    {
        if (IPAddress.TryParse(host, out var literal))
        {
            return literal;
        }

        // A tunnel LUID of 0 means there is no tunnel to avoid, so the system resolver is used and
        // an IPv4 answer is preferred over any other.
        if (tunnel == 0)
        {
            try
            {
                var addresses = await Dns.GetHostAddressesAsync(host, ct);
                return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ??
                    addresses.FirstOrDefault();
            }
            catch (SocketException)
            {
                return null;
            }
        }

        var iface = Find(tunnel);
        if (iface == null)
        {
            return null;
        }

        var servers = iface.Nic.GetIPProperties().DnsAddresses
            .Where(a => a.AddressFamily == AddressFamily.InterNetwork);

        // Each IPv4 DNS server of the physical interface is tried in turn over TCP port 53 through
        // the pinned Connect, so the query stays off the tunnel.
        foreach (var server in servers)
        {
            var id = RandomNumberGenerator.GetInt32(65536);
            var query = DnsMessage.Query(host, id);
            if (query == null)
            {
                // A null query ends the lookup for every server, not just this one.
                return null;
            }

            using var bound = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // Each server gets its own five-second budget, linked to the caller's token.
            bound.CancelAfter(LookupTimeoutMs);
            // I/O and socket errors, and a timeout from this server's budget, move on to the next
            // server; cancellation by the caller still propagates.
            try
            {
                await using var stream = await Connect(new IPEndPoint(server, 53), iface, bound.Token);

                await stream.WriteAsync(query, bound.Token);
                var reply = await DnsMessage.Read(stream, bound.Token);
                if (reply == null)
                {
                    continue;
                }

                var address = DnsMessage.FirstA(reply, id);
                if (address != null)
                {
                    return new IPAddress(address);
                }
            }
            catch (Exception exception) when (exception is IOException or SocketException || exception is OperationCanceledException && !ct.IsCancellationRequested)
            {
            }
        }

        return null;
    }

    public Task<Stream> Connect(IPEndPoint target, ulong tunnel, CancellationToken ct)
    {
        var iface = Find(tunnel) ?? throw new IOException("no physical network");
        return Connect(target, iface, ct);
    }

    public Access<ulong>? Current(ulong tunnel)
    {
        var iface = Find(tunnel);
        if (iface == null)
        {
            return null;
        }

        var properties = iface.Nic.GetIPProperties();
        var gateways = properties.GatewayAddresses
            .Select(g => g.Address)
            .Where(a => !a.Equals(IPAddress.Any) && !a.Equals(IPAddress.IPv6Any))
            .ToList();
        var transport = iface.Nic.NetworkInterfaceType switch
        {
            NetworkInterfaceType.Wireless80211 => "wifi",
            NetworkInterfaceType.Ethernet or NetworkInterfaceType.FastEthernetT or NetworkInterfaceType.GigabitEthernet => "wired",
            _ => "other",
        };

        return new Access<ulong>(iface.Luid, TransportMemory.Local(
            gateways.Select(g => g.ToString()),
            properties.DnsAddresses.Select(d => d.ToString())),
            transport,
            "",
            NetworkVisits<ulong>.Identity(
                (long)iface.Luid,
                iface.Nic.Name,
                transport,
                gateways,
                false,
                ""),
            transport == "wifi" && gateways.Count > 0);
    }

    private Interface? Find(ulong tunnel)
    {
        // The IPv4 default route is used first, and IPv6 only when there is none.
        var route = ip.PhysicalDefault(AddressFamily.InterNetwork, tunnel) ??
            ip.PhysicalDefault(AddressFamily.InterNetworkV6, tunnel);
        if (route == null)
        {
            return null;
        }

        // The LUID goes through its GUID because NetworkInterface.Id on Windows is the braced
        // GUID; an adapter missing from the .NET list gives null.
        var wanted = IpHelper.InterfaceId(route.Luid).ToString("B");
        var nic = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(n => string.Equals(n.Id, wanted, StringComparison.OrdinalIgnoreCase));
        return nic == null ? null : new Interface(nic, route.Luid);
    }

    // Connect bound to the underlying interface so packets never re-enter the
    // tunnel.
    private static async Task<Stream> Connect(IPEndPoint target, Interface iface, CancellationToken ct)
    {
        var socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp)
        {
            NoDelay = true,
        };

        try
        {
            if (target.AddressFamily == AddressFamily.InterNetwork)
            {
                // IP_UNICAST_IF takes the IPv4 interface index in network byte order but the IPv6
                // index in host order, hence the conversion on this branch only.
                socket.SetSocketOption(SocketOptionLevel.IP, (SocketOptionName)IpUnicastIf,
                    IPAddress.HostToNetworkOrder(iface.Nic.GetIPProperties().GetIPv4Properties().Index));
            }
            else
            {
                socket.SetSocketOption(SocketOptionLevel.IPv6, (SocketOptionName)IpUnicastIf,
                    iface.Nic.GetIPProperties().GetIPv6Properties().Index);
            }

            await socket.ConnectAsync(target, ct);
            // On success the stream owns the socket; on any failure, including cancellation, the
            // socket is disposed before the exception is rethrown.
            return new NetworkStream(socket, ownsSocket: true);
        }
        catch
        {
            socket.Dispose();
            throw;
        }
    }
}
