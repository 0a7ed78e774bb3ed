namespace MivoRa.Session.Vpn;

/// <summary>
/// The transport watch the session runner drives: it owns the liveness and egress clocks and
/// answers the hold, reroute, recovery, discovery and network-change calls. The runner only
/// schedules; every call returns whether the watch owns the next decision.
/// </summary>
public interface ITransportWatch
{
    /// <summary>Base liveness/recheck cadence.</summary>
    long LivenessIntervalMs { get; }

    /// <summary>Silent-tunnel detection interval after the tunnel is up, an independent clock
    /// from <see cref="LivenessIntervalMs"/>.</summary>
    long EgressIntervalMs { get; }

    /// <summary>How often the idle pacer re-checks for an exit change while idle.</summary>
    long ExitRecheckMs { get; }

    /// <summary>How long after renewal the idle pacer keeps cycling connect attempts.</summary>
    long RecoveryRenewAfterMs { get; }

    /// <summary>Minimum spacing between connect attempts during a recovery window.</summary>
    long RecoveryRenewSpacingMs { get; }

    /// <summary>Floor of the recovery backoff.</summary>
    long RecoveryBackoffMinMs { get; }

    /// <summary>Cap on the recovery backoff.</summary>
    long RecoveryBackoffMaxMs { get; }

    /// <summary>The exit state at the status channel — null until the watch has sampled.</summary>
    ExitState? ExitState { get; }

    /// <summary>Monotonic epoch of <see cref="ExitState"/>; null until the watch has sampled.</summary>
    long? ExitEpoch { get; }

    /// <summary>The time until the next active re-check of an outstanding liveness budget, or null
    /// (no check due).</summary>
    long? LivenessRecheckMs { get; }

    /// <summary>
    /// Holds the tunnel while it is blocked; returns whether the watch owns the next decision.
    /// </summary>
    Task<bool> Hold(bool blocked, CancellationToken ct);

    /// <summary>
    /// Tries another path for the chosen connection. Returns <b>not</b> whether one is going to
    /// take the path — only whether the transport watch owns the next decision.
    /// </summary>
    Task<bool> Reroute(CancellationToken ct);

    /// <summary>Re-checks a started hold at its boundary.</summary>
    Task<HoldCheck> RecheckHold(CancellationToken ct);

    /// <summary>
    /// One liveness pass; <c>force</c> always probes. Returns <b>not</b> whether the tunnel is
    /// up — only whether the transport watch owns the next decision.
    /// </summary>
    Task<bool> Liveness(bool force, CancellationToken ct);

    /// <summary>
    /// Recovers the connection, on the first attempt or after a network change.
    /// </summary>
    Task<bool> Recover(bool first, bool networkChanged, CancellationToken ct);

    /// <summary>Cancels every child task opened through this watch and drains them.</summary>
    Task<bool> Leave(CancellationToken ct);

    /// <summary>
    /// Re-arms how much one transient error costs.
    /// </summary>
    void Forgive();

    /// <summary>
    /// Proves the chosen path, running <paramref name="blocking"/> as its blocking step.
    /// </summary>
    Task<Proof> ProveChosen(Action blocking, CancellationToken ct);

    /// <summary>
    /// Re-samples because the network may have changed.
    /// </summary>
    Task<bool> NetworkChanged(CancellationToken ct);

    /// <summary>
    /// One background discovery snapshot while a verified connection proceeds.
    /// </summary>
    Task<bool> Background(CancellationToken ct);

    /// <summary>When the next clock of the watch is due, or null if none is.</summary>
    long? NextDueAt();

    /// <summary>
    /// Adopts the given endpoints.
    /// </summary>
    /// <returns>False when already degraded.</returns>
    bool Adopt(IReadOnlyList<TransportEndpoint> endpoints);

    /// <summary>Disarms every candidate that could still be pending or in flight; the runner
    /// calls this right before publishing terminal shutdown.</summary>
    void Halted();

    /// <summary>Whether a stall is pending.</summary>
    bool StallPending => true;

    /// <summary>Takes the current quiet period, if any.</summary>
    Quiet TakeQuiet() => null;

    /// <summary>Whether the given quiet period still holds.</summary>
    bool Holds(Quiet quiet) => false;

    /// <summary>Credits a quiet period.</summary>
    void Earn(Quiet quiet)
    {
    }

    /// <summary>Ends any quiet period.</summary>
    void Unquiet()
    {
    }

    /// <summary>Reports the watch's state.</summary>
    Task Report(CancellationToken ct) => Task.CompletedTask;
}
