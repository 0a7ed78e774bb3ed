using System.Net;
using MivoRa.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.StandIns;
using MivoRa.Tunnel.Windows;
using MivoRa.Tunnel.Windows.Native;
using MivoRa.Vpn.Common;

namespace MivoRa.Tests.Tunnel;

public class TunnelEndTests
{
    [Fact]
    public void RoutesPinnedBeforeACrashAreCleanedAtTheNextStart()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var path = Path.Combine(dir, "routes.json");
        var ip = new IpHelperStandIn();
        var gateway = IPAddress.Parse("192.168.1.1");
        var physical = new Route(IPAddress.Any, 0, 3, gateway);
        ip.AddRoute(physical);
        // The first start finds an empty journal and must leave the physical default route alone.
        new Routes(ip, new RouteJournal(path)).CleanStale();

        var hub = IPAddress.Parse("203.0.113.7");
        // Loopback is not pinned; the hub gets a /32 route through the default route's gateway and
        // interface.
        new Routes(ip, new RouteJournal(path)).Up(9, [hub, IPAddress.Loopback]);
        var pin = new Route(hub, 32, 3, gateway);
        Assert.Contains(pin, ip.Routes);
        Assert.Equal([pin], new RouteJournal(path).Read());

        // The service died without Down; the next start removes what the journal names, and only that.
        new Routes(ip, new RouteJournal(path)).CleanStale();
        Assert.DoesNotContain(pin, ip.Routes);
        Assert.Contains(physical, ip.Routes);
        Assert.Empty(new RouteJournal(path).Read());
        Directory.Delete(dir, true);
    }

    [Fact]
    public void EveryEndReasonAndPhaseReachesTheClientInItsOwnTerms()
    {
        // Every reason and phase has its own terms: none throws.
        foreach (var reason in Enum.GetValues<TunnelEndReason>())
            TunnelErrors.Of(reason);
        foreach (var phase in Enum.GetValues<ConnectionPhase>())
            TunnelErrors.Status(phase);
        Assert.Throws<ArgumentOutOfRangeException>(() => TunnelErrors.Of((TunnelEndReason)99));
        Assert.Equal((VpnError.InternetConnectionDown, VpnError.TunnelServerCommunicationLost),
            (TunnelErrors.Of(TunnelEndReason.ServersUnreachable), TunnelErrors.Of(TunnelEndReason.ServersUnreachable, 2)));
        Assert.Equal([VpnStatus.Connecting, VpnStatus.NotConnected],
            new[] { ConnectionPhase.Reconnecting, ConnectionPhase.Failed }.Select(TunnelErrors.Status));
    }
}
