// Stands in for the IP Helper API (iphlpapi.dll) under Routes and the adapter: it keeps the
// routes it is told. The physical default is the first default route (/0)
// of the family that is not on the tunnel. An adapter is listed from its creation, its link is up while
// hev holds it.
using System.Net;
using System.Net.Sockets;
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class IpHelperStandIn : IIpHelper
{
    private readonly object gate = new();
    private readonly List<Route> routes = [];

    public IReadOnlyList<Route> Routes { get { lock (gate) return [.. routes]; } }
    /// <summary>Adapters whose link is up, with their counters (received bytes, packets, sent bytes).</summary>
    public Dictionary<Guid, (long Received, long Packets, long Sent)> Links { get; } = [];
    /// <summary>Adapters Windows lists (the Wintun stand-in adds the one it creates).</summary>
    public HashSet<Guid> Adapters { get; } = [];

    public void AddAddress(ulong luid, IPAddress address, int prefixLength) { }
    public void DeleteAddress(ulong luid, IPAddress address) { }
    public void SetInterface(ulong luid, AddressFamily family, int mtu, int metric) { }
    public void SetDns(Guid interfaceId, IReadOnlyList<IPAddress> servers) { }

    public PhysicalRoute PhysicalDefault(AddressFamily family, ulong tunnel)
    {
        lock (gate)
            return routes.Where(r => r.PrefixLength == 0 && r.Luid != tunnel && r.Destination.AddressFamily == family)
                .Select(r => new PhysicalRoute(r.Luid, r.NextHop)).FirstOrDefault()!;
    }

    public void AddRoute(Route route)
    {
        lock (gate)
            if (!routes.Contains(route)) routes.Add(route);
    }

    public bool DeleteRoute(Route route) { lock (gate) return routes.Remove(route); }

    public (long Received, long Packets, long Sent) Counters(Guid interfaceId) { lock (Links) return Links.GetValueOrDefault(interfaceId); }
    public bool LinkUp(Guid interfaceId) { lock (Links) return Links.ContainsKey(interfaceId); }
    public bool Present(Guid interfaceId) { lock (Adapters) return Adapters.Contains(interfaceId); }
}
