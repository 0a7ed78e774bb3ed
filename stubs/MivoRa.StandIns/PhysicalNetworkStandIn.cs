// Stands in for the physical network under the tunnel (PhysicalNetwork over the routing table):
// the network it is told is current, addresses given as literals (no name is looked up, so
// nothing outside this machine is asked), and connections made as plain loopback sockets.
using System.Net;
using System.Net.Sockets;
using MivoRa.Session.Vpn;
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class PhysicalNetworkStandIn : IPhysicalNetwork
{
    /// <summary>The current network; null when there is none.</summary>
    public Access<ulong>? Network { get; set; } = new(1, TransportMemory.Local([], []), "wired", "",
        NetworkVisits<ulong>.Identity(1, "standin", "wired", [], false, ""), false);

    public Task<IPAddress> Resolve(string host, ulong tunnel, CancellationToken ct) =>
        Task.FromResult(IPAddress.TryParse(host, out var literal) ? literal : null!);

    public async Task<Stream> Connect(IPEndPoint target, ulong tunnel, CancellationToken ct)
    {
        var socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
        try
        {
            await socket.ConnectAsync(target, ct);
            return new NetworkStream(socket, ownsSocket: true);
        }
        catch
        {
            socket.Dispose();
            throw;
        }
    }

    public Access<ulong> Current(ulong tunnel) => Network!;
}
