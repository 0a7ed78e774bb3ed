namespace MivoRa.Session.Vpn;

using System.Linq;

/// <summary>
/// Which kind of network block the servers are behind.
/// </summary>
public enum NetworkBlock
{
    /// <summary>Nothing to classify.</summary>
    None,
    TargetedInterference,
    DnsShapeInterference,
    DnsRedirection,
    ResultsInterference,
    ExitExhausted
}

public static class TunnelEndPolicy
{
    /// <summary>
    /// Ends decided by the server; ReleasesLease keeps the cached lease only for these.
    /// </summary>
    private static readonly HashSet<TunnelEndReason> ServerEnded =
    [
        TunnelEndReason.SessionEnded,
        TunnelEndReason.AccessEnded,
        TunnelEndReason.LeaseExpired
    ];

    /// <summary>Expected outcomes not worth a failure notification.</summary>
    private static readonly HashSet<TunnelEndReason> Expected =
    [
        TunnelEndReason.UserDisconnected,
        TunnelEndReason.Revoked
    ];

    /// <summary>
    /// Only these reasons show the Failed phase. Revoked and the server ends show Disconnected.
    /// </summary>
    private static readonly HashSet<TunnelEndReason> Failures =
    [
        TunnelEndReason.ServersUnreachable,
        TunnelEndReason.NetworkInterference,
        TunnelEndReason.SessionNotReady,
        TunnelEndReason.ExitUnavailable,
        TunnelEndReason.Failed
    ];

    /// <summary>Wire form used in connection traces: snake_case.</summary>
    public static string Wire(TunnelEndReason reason)
    {
        // Each uppercase letter after the first gets an underscore and is lowercased, so
        // SessionNotReady becomes "session_not_ready".
        var chars = reason.ToString().SelectMany((c, i) =>
            char.IsUpper(c) ? (i > 0 ? "_" : "") + char.ToLowerInvariant(c) : c.ToString()
        );
        return string.Concat(chars);
    }

    /// <summary>The ClientEnd reported on teardown: "protocol/stage/result" plus the failure id.
    /// Expected ends report "ok" when connected and "cancelled" otherwise.</summary>
    public static ClientEnd ClientEnd(bool connected, TunnelEndReason? reason, Observation? furthest,
        string failureId, string startResult = null)
    {
        // True only for UserDisconnected and Revoked. A null reason is never treated as expected.
        var expected = reason is TunnelEndReason r && Expected.Contains(r);
        // Stage is "tunnel" once connected, otherwise the furthest observation's stage, or "start"
        // when none. For unexpected ends the result falls back from the observation to startResult
        // to the reason's wire form, with a null reason as "failed".
        var end = $"{(connected ? "connected" : "connecting")}/{(connected ? "tunnel" : (furthest is { } f ? Observations.Stage(f) : null) ?? "start")}/" +
                  $"{(expected ? (connected ? "ok" : "cancelled") : connected ? Wire(reason ?? TunnelEndReason.Failed) : (furthest is { } g ? Observations.Result(g) : null) ?? startResult ?? Wire(reason ?? TunnelEndReason.Failed))}";
        // Of drops a malformed end or failure id, and yields null when both are dropped.
        return MivoRa.Session.Vpn.ClientEnd.Of(end, failureId);
    }

    /// <summary>Map a tunnel end reason to the client's display phase.</summary>
    public static ConnectionPhase Phase(TunnelEndReason reason) =>
        Failures.Contains(reason) ? ConnectionPhase.Failed : ConnectionPhase.Disconnected;

    /// <summary>
    /// Map a reason to a user-facing message key, or null when no message should be shown.
    /// </summary>
    public static string? Message(TunnelEndReason reason,
        NetworkBlock block = NetworkBlock.None, int egressUnanswered = 0) => reason switch
    {
        TunnelEndReason.UserDisconnected => null,
        TunnelEndReason.SessionEnded => "error_session_ended",
        TunnelEndReason.AccessEnded => "error_access_ended",
        TunnelEndReason.LeaseExpired => "error_session_expired",
        TunnelEndReason.Revoked => "error_vpn_revoked",
        TunnelEndReason.ServersUnreachable => egressUnanswered > 0
            ? "error_network_path_blocked"
            : block == NetworkBlock.None ? "error_servers_unreachable" : "error_network_blocked",
        TunnelEndReason.NetworkInterference => "error_network_interference",
        TunnelEndReason.SessionNotReady => "error_session_not_ready",
        TunnelEndReason.ExitUnavailable => "error_exit_unavailable",
        _ => "error_vpn_failed"
    };

    /// <summary>
    /// The network block behind a failure. Only ServersUnreachable with no unanswered egress is
    /// classified, and the verdict is taken fresh from the caller.
    /// </summary>
    public static NetworkBlock Block(TunnelEndReason reason, Func<NetworkBlock> verdict,
        int egressUnanswered = 0) =>
        reason != TunnelEndReason.ServersUnreachable || egressUnanswered != 0 ? NetworkBlock.None : verdict();

    /// <summary>
    /// Which kind of block a live tunnel is stuck behind: a lost exit, or a block found while
    /// reconnecting. Any other phase names nothing.
    /// </summary>
    public static (string Message, NetworkBlock Block) Live(ConnectionPhase phase, bool exitLost,
        Func<NetworkBlock> verdict) =>
        exitLost ? ("error_exit_unavailable", NetworkBlock.None)
        : phase != ConnectionPhase.Reconnecting
            ? (null, NetworkBlock.None)
            : verdict() is var block && block == NetworkBlock.None ? (null, block) : ("error_network_blocked", block);

    /// <summary>
    /// Whether this end releases the cached lease. Ends by the server leave it alone.
    /// </summary>
    public static bool ReleasesLease(TunnelEndReason? reason) =>
        reason is not { } r || !ServerEnded.Contains(r);

    /// <summary>Whether this end deserves a failure notification.</summary>
    public static bool Notifies(TunnelEndReason? reason) =>
        reason is not { } r || !Expected.Contains(r);

    /// <summary>
    /// Map a server configuration "state" to the reason used at teardown. A missing state counts
    /// as not ready; anything unexpected is treated as the session being gone.
    /// </summary>
    public static TunnelEndReason NotReady(string? state) => state switch
    {
        null or "active" or "pending" => TunnelEndReason.SessionNotReady,
        "expired" => TunnelEndReason.LeaseExpired,
        _ => TunnelEndReason.SessionEnded
    };

    /// <summary>
    /// Why a tunnel request cannot start, or null when it can. Checked before any
    /// VPN server access is attempted: a request that cannot succeed should leave the
    /// current session untouched.
    /// </summary>
    public static StartRefusal Refusal(TunnelRequest request, long nowElapsedMs)
    {
        // Checks run in this order, so a request with several problems reports only the first.
        var c = request.Configuration;
        // A wrong version is refused before anything else and keeps the default
        // "invalid_configuration" result.
        if (c.Version != 1)
            return new($"unsupported configuration version {c.Version}");
        if (c.Endpoints.Count == 0)
            return new("configuration has no endpoints", Result: "missing_configuration");
        if (c.DnsServers.Count == 0)
            return new("configuration has no DNS servers", Result: "missing_configuration");
        if (string.IsNullOrWhiteSpace(c.RenewalToken))
            return new("configuration has no renewal token", Result: "missing_configuration");
        // Reaching the deadline exactly counts as expired; both values share the elapsed-time
        // clock.
        if (nowElapsedMs >= request.LeaseDeadlineElapsedMs)
            return new("lease expired before start", "error_session_expired", Result: "lease_expired");
        return null;
    }

    /// <summary>
    /// Start Xray on the first config that accepts, then the tun device. Returns that config and
    /// the ones after it, or an empty list when no config started.
    /// </summary>
    public static async Task<IReadOnlyList<C>> StartDataPlane<C>(IReadOnlyList<C> configs,
        Func<C, Task<bool>> startXray, Func<Task> startTun)
    {
        // Configs are tried in order. A failed config is skipped and the tun device is never
        // started for it.
        for (var i = 0; i < configs.Count; i++)
        {
            if (!await startXray(configs[i]))
                continue;
            // The tun device starts only after Xray has accepted a config. If startTun throws, the
            // exception propagates to the caller.
            await startTun();
            // With configs [a, b, c] and b the first to accept, this returns [b, c].
            return configs.Skip(i).ToList();
        }
        // Also the result for an empty config list.
        return Array.Empty<C>();
    }
}
