// Stands in for the physical network under the tunnel (PhysicalNetwork over the routing table):
// one wired network, addresses given as literals (no name is looked up, so nothing outside this
// machine is asked), and connections made as plain loopback sockets.
using System.Net;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Session.Vpn;
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class PhysicalNetworkStandIn : IPhysicalNetwork
{
    private readonly Access<ulong> network = new(1, TransportMemory.Local([], []), "wired", "",
        NetworkVisits<ulong>.Identity(1, "standin", "wired", [], false, ""), false);

    public Task<IPAddress> Resolve(string host, ulong tunnel, CancellationToken ct) =>
        Task.FromResult(IPAddress.TryParse(host, out var literal) ? literal : null!);

    public Task<Stream> Connect(IPEndPoint target, ulong tunnel, CancellationToken ct) => ApiPaths.Plain(target, ct);

    public Access<ulong> Current(ulong tunnel) => network;
}
