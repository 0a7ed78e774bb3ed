using MivoRa.Firewall;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

/// <summary>Everything a real platform run gathers before building the session.</summary>
public sealed record SessionParts(
    DataPlaneOs Os,
    IFirewall Firewall,
    TimeProvider Time,
    string StateDirectory,
    IManifestSource Manifests,
    IReadOnlyList<string> VerifyRoots,
    string ServicePath,
    Func<SessionLinkContext, ISessionLinks> Links,
    Action<string, bool> Log);

/// <summary>The inputs the connection links are wired from.</summary>
public sealed record SessionLinkContext(
    TunnelRequest Request,
    DataPlane Plane,
    TunnelSettings Settings,
    TransportSelection Selection,
    TraceCountries TraceCountries,
    TimeProvider Time,
    Action<string> RecordFailure);
