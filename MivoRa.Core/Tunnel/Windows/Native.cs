using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using MivoRa.Firewall;

namespace MivoRa.Tunnel.Windows;

public sealed class AdapterDisabledException(int error, string message) : Win32Exception(error, message);

public sealed record Route(IPAddress Destination, int PrefixLength, ulong Luid, IPAddress NextHop);

public sealed record PhysicalRoute(ulong Luid, IPAddress NextHop);

public sealed class Routes(IIpHelper ip, IRouteJournal journal)
{
    /// <summary>
    /// Two /1 halves per family cover the whole address space and are more specific than any /0
    /// default, so they win without removing it.
    /// </summary>
    static readonly (IPAddress Destination, int Prefix)[] Split =
    [
        (IPAddress.Any, 1), (IPAddress.Parse("128.0.0.0"), 1),
        (IPAddress.IPv6Any, 1), (IPAddress.Parse("8000::"), 1),
    ];

    ulong tunnel;
    IReadOnlyList<IPAddress> hubs = [];
    // Kept apart from the split so a hub flapping between two addresses re-pins without reopening traffic exposure
    IReadOnlyList<Route> bypass = [];
    readonly List<Route> split = [];

    public IReadOnlyList<Route> Bypass => bypass;

    // RouteJournal separates our hub pins from anything the user runs themself on a 0.0.0.0 destination, so CleanStale removes only pins
    public void CleanStale()
    {
        var before = journal.Read();
        if (before.Count == 0) return;
        foreach (var route in before) ip.DeleteRoute(route);
        journal.Write([]);
    }

    public void Up(ulong tunnelLuid, IEnumerable<IPAddress> hubAddresses)
    {
        tunnel = tunnelLuid;
        SetHubs(hubAddresses);
        foreach (var (destination, prefix) in Split)
        {
            // These routes are on-link through the tunnel, so the next hop is the unspecified
            // address.
            var route = new Route(destination, prefix, tunnel, Unspecified(destination.AddressFamily));
            ip.AddRoute(route);
            split.Add(route);
        }
    }

    public void SetHubs(IEnumerable<IPAddress> addresses)
    {
        // Loopback hubs are dropped because pinning them would do nothing useful, and duplicates
        // are removed so each host gets one pin.
        hubs = addresses.Where(a => !IPAddress.IsLoopback(a)).Distinct().ToList();
        Rehome();
    }

    public void Rehome()
    {
        var updated = new List<Route>();
        foreach (var address in hubs)
        {
            // A hub gets no pin when there is no physical default for its family, and stays
            // unpinned until the next Rehome.
            var physical = ip.PhysicalDefault(address.AddressFamily, tunnel);
            if (physical is not null)
                updated.Add(new(address, address.AddressFamily == AddressFamily.InterNetwork ? 32 : 128, physical.Luid, physical.NextHop));
        }
        var added = updated.Except(bypass).ToList();
        var stale = bypass.Except(updated).ToList();
        // Nothing is written or changed when the set of pins is the same.
        if (added.Count == 0 && stale.Count == 0) return;
        // The journal is the intended set, not what popped up, and it reaches the disk before any of the route calls
        journal.Write([.. bypass, .. added]);
        foreach (var r in added) ip.AddRoute(r);
        foreach (var r in stale) ip.DeleteRoute(r);
        bypass = updated;
        // After the calls the journal is cut down to the pins that are meant to stay.
        journal.Write(bypass);
    }

    public void Down()
    {
        foreach (var r in split) ip.DeleteRoute(r);
        split.Clear();
        foreach (var r in bypass) ip.DeleteRoute(r);
        bypass = [];
        hubs = [];
        // An empty journal means CleanStale will find nothing to delete on the next start.
        journal.Write([]);
    }

    static IPAddress Unspecified(AddressFamily family) => family == AddressFamily.InterNetwork ? IPAddress.Any : IPAddress.IPv6Any;
}
