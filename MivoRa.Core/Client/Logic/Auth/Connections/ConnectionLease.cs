using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;
using System;

namespace MivoRa.Client.Logic.Auth.Connections;

/// <summary>
/// What a credential refresh grants: the new configuration and, when the server was
/// reachable, its clock's offset from this machine's — the basis the lease's new
/// local-clock safety bound is computed from, so a client clock that runs slow cannot
/// keep a lease the server has already expired.
/// </summary>
public sealed record ConnectionLease(TunnelConfiguration Configuration, TimeSpan? ServerClockOffset)
{
    /// <summary>
    /// The transport request behind a freshly issued lease. The catalog's transport selection
    /// and tunnel settings are handed on only when they report no problems; otherwise the
    /// request carries none and the local defaults apply.
    /// </summary>
    public TunnelRequest ToTunnelRequest(
        ValueList<string> apiUrls, Catalog? catalog, DateTimeOffset deviceNow, long nowElapsedMs)
    {
        // Without a known offset the device clock is taken as the server's, so the lease end rests
        // on local time alone.
        DateTimeOffset serverNow = deviceNow + (ServerClockOffset ?? TimeSpan.Zero);
        DateTimeOffset newEnd = ManifestEntries.LeaseEnd(Configuration.ExpiresAt, serverNow);
        // A selection with any problem is dropped entirely rather than partly used.
        TransportSelection? selection = catalog?.TransportSelection is { } served && served.Problems().Count == 0 ? served : null;

        // Served timings are checked against the selection's give-up time; with any problem
        // the whole block stays local.
        TunnelSettings? tunnelSettings = catalog?.Tunnel is { } tunnel && tunnel.Problems(selection?.GiveUpMs).Count == 0 ? tunnel : null;
        // The deadline is expressed on the elapsed-time counter: with nowElapsedMs 5000 and 60 s
        // left until newEnd, it becomes 65000, so later changes to the wall clock cannot stretch
        // the lease.
        return new TunnelRequest(
            Configuration with { ExpiresAt = newEnd },
            apiUrls,
            nowElapsedMs + (long)(newEnd - serverNow).TotalMilliseconds,
            selection,
            tunnelSettings);
    }
}
