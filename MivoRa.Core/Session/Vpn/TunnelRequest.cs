using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

/// <summary>Everything needed from the service to assemble the tunnel.
/// <paramref name="Selection"/> and <paramref name="Tunnel"/> are optional;
/// <paramref name="Restore"/> marks a restore; <paramref name="Manifest"/> seeds the
/// diagnostics row with the connection manifest's outcome, unset when there is none.</summary>
public sealed record TunnelRequest(
    TunnelConfiguration Configuration,
    ValueList<string> ApiUrls,
    long LeaseDeadlineElapsedMs,
    TransportSelection? Selection = null,
    TunnelSettings? Tunnel = null,
    bool Restore = false,
    string? Manifest = null);
