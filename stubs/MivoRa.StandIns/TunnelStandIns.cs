// The host's part for the tunnel off Windows: composes the real SessionParts over these stand-ins
// into WindowsVpnConnection, as TunnelComposition.Create does on Windows over WindowsOs.Create. The
// real parts: WintunAdapter, Routes and RouteJournal, HevRunner, XrayProcess over ChildProcesses
// (running the xray stand-in), WfpFirewall (over the WFP stand-in), BootstrapRepository, LiveLinks.
using System.Net.Http;
using MivoRa.Firewall;
using MivoRa.Session.Bootstrap;
using MivoRa.Tunnel.Windows;
using MivoRa.Tunnel.Windows.Native;
using MivoRa.Vpn.Common;

namespace MivoRa.StandIns;

public sealed record TunnelStandIns(WindowsVpnConnection Connection, IpHelperStandIn Ip, HevStandIn Hev,
    TcpListenersStandIn Listeners)
{
    /// <summary>The xray stand-in beside this assembly (the tests and the service reference it).</summary>
    public static string XrayPath => Path.Combine(AppContext.BaseDirectory, "MivoRa.XrayStandIn");

    public static TunnelStandIns Create(string stateDirectory, BootstrapConfig bootstrap, string? seedManifest,
        Func<SocketsHttpHandler> createHandler, Version version, Action<string, bool> log)
    {
        Directory.CreateDirectory(stateDirectory);
        var clientHeader = TunnelComposition.ClientHeader(version);
        void Log(string line, bool failure) => log(line + " [" + clientHeader + "]", failure);

        var ip = new IpHelperStandIn();
        var hev = new HevStandIn(ip);
        var physical = new PhysicalNetworkStandIn();
        var listeners = new TcpListenersStandIn();
        var os = new DataPlaneOs(new ChildProcesses(), listeners, hev,
            new WintunAdapter(new WintunStandIn(ip), ip, new TickTime(), Log), ip,
            new RouteJournal(Path.Combine(stateDirectory, "routes.json")), physical, XrayPath);
        os.Adapter.Prepare();

        var repository = new BootstrapRepository(
            () => Path.Combine(stateDirectory, "manifest.json"), () => seedManifest,
            bootstrap, BootstrapRepository.HttpFetch(new HttpClient(createHandler()) { Timeout = TimeSpan.FromSeconds(10) }));
        var parts = new SessionParts(
            os, new WfpFirewall(() => new WfpSessionStandIn()), new TickTime(), stateDirectory, repository, [], Environment.ProcessPath ?? "",
            context => new LiveLinks(context, physical, clientHeader, createHandler), Log);

        // Network changes are the stand-ins' to tell (Physical), not this machine's.
        return new(new WindowsVpnConnection((request, publish) => new TunnelSession(request, parts, publish), _ => () => { }),
            ip, hev, listeners);
    }
}
