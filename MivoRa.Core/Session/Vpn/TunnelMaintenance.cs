using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

// The background work of a connected tunnel: keeping the lease renewed, checking
// that the data plane and the exit are alive, and reconnecting with backoff when
// they are not, with every change reported to the dashboard. The ticks: the
// renewal point, the egress point, a backoff's own alarm, the following point,
// the liveness point and a recheck of an exit observed gone.
public sealed class TunnelMaintenance(
    string? exitIp,
    DateTimeOffset leaseExpiresAt,
    long leaseDeadline,
    Func<long> now,
    Func<CancellationToken, Task<Trace>> probe,
    Func<CancellationToken, Task<Renewal>> renewThroughTunnel,
    Func<CancellationToken, Task<Renewal>> renewOverPhysical,
    Func<CancellationToken, Task<Proof>> restart,
    Func<Task<bool>> block,
    Action<ConnectionPhase, string?, DateTimeOffset, bool> publish,
    Action<long> scheduleAlarm,
    Func<long, CancellationToken, Task<Wake>> awaitWake,
    Action idle,
    Action<string> recordFailure,
    TunnelSettings settings,
    IReadOnlyList<long> directRetryWaitsMs,
    Func<bool> dataPlaneDown,
    Func<Renewal.Extended?, bool, CancellationToken, Task<Following>> follow,
    ITransportWatch? transport = null,
    Func<DateTimeOffset>? wallNow = null)
{
    public const long ProbeIntervalMs = 60_000; // steady egress check without a transport
    public const long MinWaitMs = 500;          // a deadline this close waits the minimum, not the remainder
    public const long MinRenewalSpacingMs = 60_000; // shortest spacing between two renewals
    public const long FollowIntervalMs = 21_600_000; // 6 h steady manifest check
    public const long RenewalRefreshSpacingMs = 600_000; // at most one refreshed follow per ten minutes
    public static readonly ValueList<long> ShippedDirectRetryWaitsMs =
        [120_000, 240_000, 480_000, 960_000, 1_800_000]; // reconnect-only 2/4/8/16/30 min between attempts
    private readonly Func<long> now = now;
    private readonly Func<CancellationToken, Task<Trace>> probe = probe;
    private readonly Func<CancellationToken, Task<Renewal>> renewThroughTunnel = renewThroughTunnel;
    private readonly Func<CancellationToken, Task<Renewal>> renewOverPhysical = renewOverPhysical;
    private readonly Func<CancellationToken, Task<Proof>> restart = restart;
    private readonly Func<Task<bool>> block = block;
    private readonly Action<ConnectionPhase, string?, DateTimeOffset, bool> publish = publish;
    private readonly Action<long> scheduleAlarm = scheduleAlarm;
    private readonly Func<long, CancellationToken, Task<Wake>> awaitWake = awaitWake;
    private readonly Action idle = idle;
    private readonly Action<string> recordFailure = recordFailure;
    private readonly ITransportWatch? transport = transport;
    private readonly TunnelSettings settings = settings;
    private readonly IReadOnlyList<long> directRetryWaitsMs = directRetryWaitsMs;
    private readonly Func<bool> dataPlaneDown = dataPlaneDown;
    private readonly Func<Renewal.Extended?, bool, CancellationToken, Task<Following>> follow = follow;
    private readonly Func<DateTimeOffset> wallNow = wallNow ?? (() => DateTimeOffset.UtcNow);
    private ConnectionPhase phase = ConnectionPhase.Connected;
    private string? exitIp = exitIp;
    private DateTimeOffset leaseExpiresAt = leaseExpiresAt;
    private long leaseDeadline = leaseDeadline;
    private long leaseGranted = now();
    private long renewNotBefore = long.MinValue;
    private long renewedAt = long.MinValue;
    private bool unblocked;
    private RenewAnswer? extendedBy;
    private long renewBackoff = settings.RenewBackoffMinMs;
    private long renewalRefreshAt = long.MinValue;
    private long? recheckAt;
    private readonly long minBackoff = transport?.RecoveryBackoffMinMs ?? settings.RenewBackoffMinMs;
    private readonly long maxBackoff = transport?.RecoveryBackoffMaxMs ?? settings.RenewBackoffMaxMs;
    private long recheckBackoff = transport?.RecoveryBackoffMinMs ?? settings.RenewBackoffMinMs;
    private long probeAt = now() + (transport?.EgressIntervalMs ?? ProbeIntervalMs);
    private long listAskAt = long.MaxValue;
    private long livenessAt = now() + (transport?.LivenessIntervalMs ?? 0);
    private long transportBackoff = transport?.RecoveryBackoffMinMs ?? settings.RenewBackoffMinMs;
    private long transportRetryAt = long.MinValue;
    private bool transportLost;
    private bool forceEgress;
    private long? alarmAt;
    private long haltBackoff = transport?.RecoveryBackoffMinMs ?? settings.RenewBackoffMinMs;
    private long haltRetryAt = long.MinValue;
    private long? haltRestartAt;
    private bool halted;
    private bool changeWhileDown;
    private int directOnlyReconnects;
    private long nextDirectOnlyReconnect = long.MinValue;
    private long reconnectCheckAt = long.MaxValue;
    private bool exitDown;
    private bool exitSuspect;
    private long? provenEpoch = transport?.ExitEpoch;
    private bool exitMoved;
    private long followAt = now() + FollowIntervalMs;
    private Quiet? quietAsked;
    private Task<Trace>? quietTrace;
    private long quietTraceRoute;
    private long? unprovenSince;
    private long unprovenRoute;

    public async Task<TunnelEndReason> Run(CancellationToken ct)
    {
        using var children = CancellationTokenSource.CreateLinkedTokenSource(ct);
        try
        {
            return await Loop(children.Token, ct);
        }
        finally
        {
            children.Stop();
        }
    }

    private async Task<TunnelEndReason> Loop(CancellationToken children, CancellationToken ct)
    {
        var wake = Wake.Timeout;
        while (true)
        {
            var t = now();
            if (t > leaseDeadline + settings.LeaseGraceMs)
                return TunnelEndReason.LeaseExpired;
            if (unblocked)
                return TunnelEndReason.ServersUnreachable;
            RenewAnswer? answer = null;
            // Recovery renewals are gated by listAskAt, which Lost arms and Settle clears to
            // long.MaxValue, so they only run while the transport is lost.
            var recovery = transportLost && !(t < listAskAt);
            // a network change renews at once, without waiting out a renewal backoff
            if (recovery || (t >= RenewAt() && (wake is Wake.NetworkChanged || t >= renewNotBefore)))
            {
                if (recovery)
                {
                    // spaced from the last renewal, so a recovery does not buy a
                    // backlog of re-asks the moment it returns
                    var baseline = renewedAt + ProbeIntervalMs;
                    // With renewedAt 0 and t 30 000 the next ask waits until 60 000; if the
                    // baseline has already passed, the transport's recovery spacing is added to t
                    // instead.
                    listAskAt = t < baseline ? baseline : t + transport!.RecoveryRenewSpacingMs;
                }
                var carried = await Renew(ct);
                // An ended renewal ends the run at once, before any other check of this tick.
                if (carried is { Renewal: Renewal.Ended e }) return e.Reason;
                answer = carried;
            }
            // An extended renewal follows the manifest further down with the new lease, so this
            // path only follows when the renewal did not extend.
            if (answer?.Renewal is not Renewal.Extended && (t >= followAt || wake is Wake.Manifest))
            {
                if (!await Followed(await follow(null, t >= followAt, ct), ct))
                    return TunnelEndReason.ServersUnreachable;
            }
            // a quiet read that finished since the last tick settles first
            if (transport is not null && quietTrace is { IsCompleted: true })
                QuietTraced(transport);
            var exitDue = t >= reconnectCheckAt;
            var recheck = t >= livenessAt;
            var edge = wake is Wake.NetworkChanged || changeWhileDown;
            // The halt check runs before the transport watch so a stopped data plane skips the
            // watch and the egress check for this tick.
            var down = await HaltCheck(t, ct);
            // a change seen while the data plane is down is replayed once it is back
            changeWhileDown = edge && down;
            bool watched;
            if (down)
                watched = false;
            else if (transport is null)
                watched = true;
            else
                watched = await WatchTransport(transport, edge ? Wake.NetworkChanged : wake, t, ct);
            // A tick that did not run the watch counts the exit as up here, so the egress check
            // below still gates on watched.
            var exitUp = transport is null || !watched || await WatchExit(transport, t, recheck, ct);
            var due = forceEgress || edge || t >= probeAt
                || (recheckAt is { } retryAt && t >= retryAt) || exitDue;
            forceEgress = false;
            var traced = false;
            Trace? trace = null;
            if (watched && exitUp && due)
            {
                if (exitDue)
                    reconnectCheckAt = long.MaxValue;
                Proof? proof = transport is null ? null : await transport.ProveChosen(Holding, ct);
                if (proof is null)
                {
                    // a quiet read already flying for the asked route answers this check too
                    var read = quietTrace is not null && quietAsked is { } q
                        && q.Route == quietTraceRoute && transport!.Holds(q)
                        ? quietTrace
                        : null;
                    // The reused read is taken from the quiet slot so it is not folded in a second
                    // time by QuietTraced.
                    quietTrace = null;
                    read ??= probe(ct);
                    trace = await read;
                    traced = true;
                    proof = Proof.Of(trace);
                }
                switch (proof)
                {
                    case Proof.Passed passed:
                        Healthy(passed.Verified.ExitIp);
                        break;
                    case Proof.ForeignExit:
                        await ForeignExit(ct);
                        break;
                    default:
                        // A moved exit with no proof clears the displayed address rather than
                        // showing the old one.
                        if (exitMoved && exitIp is not null)
                        {
                            // the address moved and nothing proved the new one yet
                            exitIp = null;
                            Report();
                        }
                        transport?.Forgive();
                        if (transport is not null && !await LivenessRestarting(transport, ct))
                            Settle(await TransportDown(transport, ct));
                        else if (transport?.ExitState is ExitState.Unavailable or ExitState.Degraded)
                        {
                            // the exit itself is in question: recheck it soon rather than reconnect
                            exitSuspect = true;
                            livenessAt = Math.Min(livenessAt, t + transport!.ExitRecheckMs);
                        }
                        else
                        {
                            // The renewal doubles as a reachability test: whether the server
                            // answered through the tunnel decides between reconnecting and backing
                            // off.
                            answer ??= await Renew(ct);
                            if (answer?.Renewal is Renewal.Ended ended)
                                return ended.Reason;
                            var active = answer ?? extendedBy;
                            // An unanswered transient means neither path reached the server, so
                            // reconnecting would not help and the check only backs off.
                            if (active is { ThroughTunnel: false } &&
                                active.Renewal is not Renewal.Transient { Answered: false })
                            {
                                // the server answers but not through the tunnel: reconnect,
                                // spaced by the reconnect-only waits
                                await ReconnectOrWait(ct);
                            }
                            else
                                BackOff();
                        }
                        break;
                }
                probeAt = now() + (transport?.EgressIntervalMs ?? ProbeIntervalMs);
            }
            if (transport is not null) Quieting(transport, traced, trace, children);
            if (unblocked)
                return TunnelEndReason.ServersUnreachable;
            if (transport?.LivenessRecheckMs is { } k)
                livenessAt = Math.Min(livenessAt, now() + k);
            if (answer?.ThroughTunnel == true)
                ResetDirectOnly();
            switch (answer?.Renewal)
            {
                case Renewal.Extended extended:
                    leaseGranted = now();
                    renewedAt = leaseGranted;
                    extendedBy = answer;
                    leaseDeadline = extended.DeadlineElapsedMs;
                    leaseExpiresAt = extended.ExpiresAt;
                    renewNotBefore = long.MinValue;
                    renewBackoff = settings.RenewBackoffMinMs;
                    // The manifest is refreshed at a renewal at most once per
                    // RenewalRefreshSpacingMs; in between the follow reuses what it has.
                    var boundaryFollow = now() >= renewalRefreshAt;
                    var boundaryWatch = await follow(extended, boundaryFollow, ct);
                    if (boundaryWatch.Refreshed) renewalRefreshAt = now() + RenewalRefreshSpacingMs;
                    if (!await Followed(boundaryWatch, ct)) return TunnelEndReason.ServersUnreachable;
                    Report(); // a renewed lease changes the reported expiry immediately
                    break;
                case Renewal.Transient transient:
                    recordFailure(transient.Cause);
                    renewNotBefore = now() + renewBackoff;
                    renewBackoff = Math.Min(renewBackoff * 2, settings.RenewBackoffMaxMs);
                    break;
            }
            // The alarm never fires earlier than the policy point, the transient backoff or 60 000
            // ms after the last renewal. For a renewal at 0 with RenewAt 30 000 the alarm is at 60
            // 000.
            var renewAt = Math.Max(Math.Max(RenewAt(), renewNotBefore), renewedAt + MinRenewalSpacingMs);
            // The alarm is rescheduled only when its time changed, so an unchanged renewal point
            // does not rearm it every tick.
            if (alarmAt != renewAt)
            {
                scheduleAlarm(renewAt);
                alarmAt = renewAt;
            }
            if (transport is not null)
                transport.Report(children);
            idle();
            // the wait is whichever comes first: renewal, the lease's end of life,
            // following, and the checks that the current state still owes
            var steady = !transportLost && !exitDown && !halted;
            var waits = new List<long> { renewAt, leaseDeadline + settings.LeaseGraceMs, followAt };
            if (steady)
            {
                waits.Add(probeAt);
                if (recheckAt is { } recheckWait)
                    waits.Add(recheckWait);
                waits.Add(reconnectCheckAt);
                if (transport?.NextDueAt() is { } watchDue)
                    waits.Add(watchDue);
            }
            if (transport is not null && !halted)
                waits.Add(transportLost ? Math.Min(transportRetryAt, listAskAt) : livenessAt);
            if (halted)
                waits.Add(haltRetryAt);
            if (forceEgress) waits.Add(now());
            var liveness = transport?.LivenessIntervalMs ?? ProbeIntervalMs;
            // The wait is at least MinWaitMs so an overdue deadline cannot spin the loop, and at
            // most one liveness interval, or ProbeIntervalMs without a transport.
            wake = await Sleep(Math.Clamp(waits.Min() - now(), MinWaitMs, liveness), ct);
        }
    }

    private async Task<bool> LivenessRestarting(ITransportWatch watch,
        CancellationToken ct)
    {
        var recovered = await watch.Liveness(true, ct);
        if (recovered)
            livenessAt = now() + watch.LivenessIntervalMs;
        return recovered;
    }

    private long RenewAt() => RenewalPolicy.RenewAt(leaseGranted, leaseDeadline,
        settings.RenewAtRemainingPercent);

    // what the manifest chain settles: an end is reported as unreachable, a
    // failover takes the next responder, and adopted entries wake the pending
    // recovery or recheck
    private async Task<bool> Followed(Following f, CancellationToken ct)
    {
        if (f.Ends)
        {
            recordFailure("no verified manifest lists an entry of this tunnel");
            return false;
        }
        // the earlier of the next scheduled ask and the answer's own end
        var due = f.EndsAt?.Subtract(wallNow()).TotalMilliseconds ?? FollowIntervalMs;
        // A refreshed follow, or one whose time had come, pushes the next ask six hours out, but
        // never past the answer's own end; an end already passed gives a due of zero, so the next
        // tick follows again.
        followAt = Math.Min(f.Refreshed || now() >= followAt ? now() + FollowIntervalMs : followAt,
            now() + Math.Max((long)Math.Floor(due), 0));
        var adopted = transport?.Adopt(f.Entries) ?? false;
        if (f.Failover)
        {
            if (transport is not null)
                Settle(await TransportDown(transport, ct));
            // on the block backend a failover is answered by blocking and reconnecting
            else if (await block())
                await Reconnect(ct);
            else
            {
                recordFailure("block: traffic could not be routed to block");
                return false;
            }
        }
        else if (adopted)
        {
            // Adopted entries make a pending recovery or exit recheck due at once instead of
            // waiting out its backoff.
            if (transportLost) transportRetryAt = now();
            else if (exitDown) livenessAt = now();
        }
        return true;
    }

    private async Task<bool> WatchTransport(ITransportWatch watch, Wake wake,
        long t, CancellationToken ct)
    {
        var edge = wake is Wake.NetworkChanged;
        var stall = wake is Wake.Stall && watch.StallPending;
        bool recovered;
        if (transportLost)
        {
            // one recovery per elapsed backoff, or one per network change, which
            // also resets the backoff
            if (!edge && t < transportRetryAt) return false;
            if (edge) transportBackoff = minBackoff;
            recovered = await watch.Recover(false, edge, ct);
        }
        else if (edge)
            recovered = await watch.NetworkChanged(ct);
        else if (exitDown)
            return true;
        else if (stall || t >= livenessAt)
        {
            // a scheduled liveness check, or a stall reported mid-traffic
            var live = await watch.Liveness(stall || exitSuspect, ct);
            // A recheck interval, when the watch sets one, replaces the steady interval for the
            // next liveness check.
            livenessAt = now() + (watch.LivenessRecheckMs ?? watch.LivenessIntervalMs);
            return Settle(live || await TransportDown(watch, ct));
        }
        else if (await watch.Background(ct))
        {
            forceEgress = true;
            return true;
        }
        else
            return true;
        livenessAt = now() + watch.LivenessIntervalMs;
        return Settle(recovered);
    }

    private async Task<bool> HaltCheck(long t, CancellationToken ct)
    {
        if (!dataPlaneDown())
        {
            if (halted) forceEgress = true; // revived: prove egress again
            halted = false;
            return false;
        }
        if (!halted)
        {
            halted = true;
            // a stop long after the last restart is answered quickly again
            if (haltRestartAt is not { } lastRestart || t - lastRestart >= maxBackoff)
            {
                haltBackoff = minBackoff;
                haltRetryAt = t;
            }
            if (phase != ConnectionPhase.Reconnecting)
            {
                phase = ConnectionPhase.Reconnecting;
                Report();
            }
        }
        if (t < haltRetryAt) return true; // a rebuild just failed: wait out its backoff
        haltRestartAt = t;
        haltRetryAt = t + haltBackoff;
        // With minBackoff 1 000 the rebuilds wait 1 000, 2 000, 4 000 and so on, capped at
        // maxBackoff.
        haltBackoff = Math.Min(haltBackoff * 2, maxBackoff);
        recordFailure("the tun layer stopped on its own");
        if (transport is not null)
        {
            Lost();
            transport.Halted();
            Settle(await transport.Recover(false, false, ct));
        }
        else
            // without a transport: restart on the current route
            await Reconnect(ct);
        // Halted is read again after the rebuild, so a rebuild that brought the data plane back
        // ends the halt in the same tick.
        halted = dataPlaneDown();
        return halted;
    }

    // the transport is reported down and asked to recover
    private async Task<bool> TransportDown(ITransportWatch watch, CancellationToken ct)
    {
        phase = ConnectionPhase.Reconnecting;
        Report();
        Lost();
        return await watch.Recover(true, false, ct);
    }

    // the exit answered for someone else: the address is dropped, and the transport
    // leaves it, or without one the block backend's routing is the answer
    private async Task ForeignExit(CancellationToken ct)
    {
        exitIp = null;
        phase = ConnectionPhase.Reconnecting;
        Report();
        if (transport is not null)
        {
            Lost();
            Settle(await transport.Leave(ct));
        }
        else if (await block())
            BackOff();
        else
        {
            recordFailure("block: traffic could not be routed to block");
            unblocked = true;
        }
    }

    // entering the lost state spaces the first recovery renewal
    private void Lost()
    {
        // Only the first entry into the lost state sets the spacing, so repeated failures do not
        // keep pushing the first recovery renewal away.
        if (!transportLost)
            listAskAt = now() + transport!.RecoveryRenewAfterMs;
        transportLost = true;
    }

    private async Task<bool> WatchExit(ITransportWatch watch, long t, bool recheck, CancellationToken ct)
    {
        var asked = false;
        if (watch.ExitState is ExitState.Unavailable && !exitDown)
        {
            // a missing exit is confirmed by a liveness read before rerouting
            exitSuspect = true;
            // The liveness read can change the exit state, so it is read again before rerouting.
            await watch.Liveness(true, ct);
            if (watch.ExitState is ExitState.Unavailable)
            {
                asked = true;
                if (await watch.Reroute(ct)) Rerouted();
                else
                {
                    exitDown = true;
                    phase = ConnectionPhase.Reconnecting;
                    Report();
                }
            }
        }
        // A recheck is skipped in the tick the exit was just found missing, since that tick
        // already rerouted or marked it down.
        if (exitDown && !asked && recheck)
        {
            livenessAt = t + watch.ExitRecheckMs;
            switch (await watch.RecheckHold(ct))
            {
                case HoldCheck.Resumed:
                    exitDown = false;
                    forceEgress = true;
                    Report();
                    break;
                case HoldCheck.Moved:
                    exitDown = false;
                    Rerouted(); // the egress check reports the changed address
                    Report();
                    break;
                case HoldCheck.Lost:
                    if (!Settle(await TransportDown(watch, ct)))
                        return false;
                    break;
            }
        }
        var missing = watch.ExitState is ExitState.Unavailable;
        if (exitDown)
        {
            // While down the watch is asked to hold traffic; a failed hold counts as a failed
            // recovery and backs off.
            if (!await watch.Hold(missing, ct))
                return Settle(false);
            if (!missing)
            {
                exitDown = false;
                forceEgress = true;
                Report();
            }
        }
        else if (exitSuspect && watch.ExitState is not ExitState.Degraded)
        {
            forceEgress = true;
            watch.Unquiet();
        }

        exitSuspect = missing || watch.ExitState is ExitState.Degraded;
        if (exitSuspect) livenessAt = Math.Min(livenessAt, t + watch.ExitRecheckMs);
        if (watch.ExitEpoch is { } epoch)
        {
            if (provenEpoch is null) provenEpoch = epoch;
            else if (epoch != provenEpoch && !exitMoved)
            {
                exitMoved = true;
                forceEgress = true; // the egress check names the moved address
                quietTrace = null;
            }
        }
        return !exitDown;
    }

    // the exit address changed: no restart, the next egress check settles it
    private void Rerouted()
    {
        exitMoved = true;
        forceEgress = true;
    }

    // one settled outcome of a recovery attempt: success clears the lost state,
    // failure backs off the next attempt
    private bool Settle(bool ok)
    {
        if (ok)
        {
            // A recovered transport may sit on a new route, so one egress check is forced to prove
            // it.
            if (transportLost) forceEgress = true; // the route it rejoined is not the one the last check ran over
            transportLost = false;
            listAskAt = long.MaxValue;
            return true;
        }
        if (phase != ConnectionPhase.Reconnecting)
        {
            phase = ConnectionPhase.Reconnecting;
            Report();
        }
        Lost();
        transportRetryAt = now() + transportBackoff;
        // Each failed recovery doubles the wait up to maxBackoff; a healthy trace resets it to
        // minBackoff.
        transportBackoff = Math.Min(transportBackoff * 2, maxBackoff);
        return false;
    }

    private sealed record RenewAnswer(Renewal Renewal, bool ThroughTunnel);

    // renews through the tunnel first, and over the physical network only when the
    // tunnel gave no answer; off the connected phase only the physical path is used
    private async Task<RenewAnswer?> Renew(CancellationToken ct)
    {
        // Any renewal within ProbeIntervalMs of the last granted one is skipped, and the caller
        // treats the null as no answer at all.
        if (now() < renewedAt + ProbeIntervalMs)
            return null; // renewed too recently
        if (phase != ConnectionPhase.Connected)
            return new(await renewOverPhysical(ct), false);
        var keepalive = await renewThroughTunnel(ct);
        // Only an unanswered transient falls back to the physical path; any other result,
        // including an answered failure, is taken as the tunnel's answer.
        if (keepalive is not Renewal.Transient { Answered: false } transient)
            return new(keepalive, true);
        var fallback = await renewOverPhysical(ct);
        // both paths down is one outage, recorded with both causes
        return fallback is Renewal.Transient { Answered: false } physicalDown
            ? new(new Renewal.Transient($"tunnel: {transient.Cause}; physical: {physicalDown.Cause}", Answered: false), false)
            : new(fallback, false);
    }

    private void Holding()
    {
        // Reporting only on a change keeps the display from getting repeated identical reports.
        if (phase == ConnectionPhase.Reconnecting) return; // already held, not a change
        phase = ConnectionPhase.Reconnecting;
        Report();
    }

    // reconnects spaced by the reconnect-only waits; in between, only backs off
    private async Task ReconnectOrWait(CancellationToken ct)
    {
        if (now() < nextDirectOnlyReconnect)
        {
            BackOff();
            return;
        }
        // The index is clamped to the last wait, so after the list runs out every further
        // reconnect repeats the longest wait. With the shipped waits the fifth and later
        // reconnects are 1 800 000 ms apart. The list must not be empty.
        nextDirectOnlyReconnect = now() + directRetryWaitsMs[Math.Min(directOnlyReconnects, directRetryWaitsMs.Count - 1)];
        directOnlyReconnects++;
        // Arming the reconnect check makes the loop owe an egress check when the spacing ends,
        // even if no probe is otherwise due.
        reconnectCheckAt = nextDirectOnlyReconnect;
        await Reconnect(ct);
    }

    private async Task Reconnect(CancellationToken ct)
    {
        phase = ConnectionPhase.Reconnecting;
        Report();
        switch (await restart(ct))
        {
            case Proof.Passed restarted: Healthy(restarted.Verified.ExitIp); break;
            case Proof.ForeignExit: await ForeignExit(ct); break;
            default: transport?.Forgive(); BackOff(); break;
        }
    }

    private void ResetDirectOnly()
    {
        directOnlyReconnects = 0;
        nextDirectOnlyReconnect = long.MinValue;
        reconnectCheckAt = long.MaxValue;
    }

    // one healthy trace, whatever landed it; a report while the data plane is
    // down is stale and ignored
    private void Healthy(string? ip)
    {
        // A trace landing while the data plane is down does not clear backoffs or mark the tunnel
        // connected.
        if (dataPlaneDown()) return;
        transportBackoff = minBackoff;
        transport?.Forgive();
        ResetDirectOnly();
        exitMoved = false;
        if (transport?.ExitEpoch is { } epoch) provenEpoch = epoch;
        recheckAt = null;
        unprovenSince = null;
        recheckBackoff = minBackoff;
        exitIp = ip;
        phase = ConnectionPhase.Connected;
        Report();
    }

    // answers the watch's quiet question: a degraded exit answers it directly, a
    // trace this tick answers it with its verdict, otherwise one read is started
    private void Quieting(ITransportWatch watch, bool traced, Trace? trace, CancellationToken children)
    {
        if (watch.TakeQuiet() is { } taken) quietAsked = taken;
        if (quietAsked is not { } q || !Asking(watch, q))
            return;
        if (watch.ExitState is ExitState.Degraded)
            Answered(watch, q, true);
        else if (traced)
        {
            Answered(watch, q, trace is Trace.Exit);
        }
        else
        {
            if (quietTrace is not null && quietTraceRoute != q.Route)
                quietTrace = null; // a read asked for another route is not this one
            // Only one quiet read flies at a time; later asks for the same route wait on it.
            if (quietTrace is null) // one read per watch, however many asks arrive while it flies
            {
                quietTrace = probe(children);
                quietTraceRoute = q.Route;
                // Observe records a faulted read, so its error is not lost when nothing else
                // awaits it.
                Observe(quietTrace);
            }
            if (quietTrace.IsCompleted) QuietTraced(watch);
        }
    }

    private async Task Observe(Task<Trace> trace)
    {
        try { await trace; }
        catch (OperationCanceledException) { }
        catch (Exception e) { recordFailure($"quiet trace: {e.GetType().Name}: {e.Message}"); }
    }

    // a held answer may only answer the watch's current question
    private bool Asking(ITransportWatch watch, Quiet q)
    {
        // A held answer is discarded, and any flying read with it, once the watch no longer holds
        // the question or the tunnel is not plainly connected.
        if (!watch.Holds(q) || phase != ConnectionPhase.Connected || transportLost || exitDown)
        {
            quietAsked = null;
            quietTrace = null;
            return false;
        }
        if (unprovenRoute != q.Route) unprovenSince = null;
        unprovenRoute = q.Route;
        return true;
    }

    // a completed quiet read folds in, unless its route or its question is gone
    private void QuietTraced(ITransportWatch watch)
    {
        // A faulted or cancelled read counts as no trace, so it neither proves health nor marks a
        // foreign exit, and it still goes to Answered as unearned.
        var trace = quietTrace!.IsCompletedSuccessfully ? quietTrace.Result : null;
        var route = quietTraceRoute;
        quietTrace = null;
        // The read is dropped when the question is gone or was asked for a different route than
        // the one the read ran on.
        if (quietAsked is not { } q || !Asking(watch, q) || q.Route != route)
            return;
        if (trace is Trace.Exit earned)
        {
            Healthy(earned.Ip);
            probeAt = now() + watch.EgressIntervalMs;
        }
        else if (trace is Trace.Foreign)
            forceEgress = true; // the next round settles who holds it
        Answered(watch, q, trace is Trace.Exit);
    }

    // a proof earns the claim at once; without one, the claim is earned after a
    // whole liveness interval of unproven answers
    private void Answered(ITransportWatch watch, Quiet q, bool earned)
    {
        quietAsked = null;
        if (earned) unprovenSince = null;
        else
        {
            // The clock starts at the first unproven answer and is kept across asks for the same
            // route; Asking clears it when the route changes. With a 60 000 ms liveness interval,
            // an answer first unproven at 1 000 is earned by an unproven answer at or after 61
            // 000.
            var since = unprovenSince ??= now();
            earned = now() - since >= watch.LivenessIntervalMs;
        }
        if (earned) watch.Earn(q);
    }

    // a sleep that overran by more than an exit recheck (a suspended device)
    // restarts the unproven clock
    private async Task<Wake> Sleep(long timeoutMs, CancellationToken ct)
    {
        var started = now();
        var wake = await Wait(timeoutMs, ct);
        // The overrun is measured against the asked timeout plus one exit recheck, so normal
        // scheduling jitter does not reset the clock; only a long stall such as a suspended device
        // does.
        if (transport is not null && now() - started > timeoutMs + transport.ExitRecheckMs)
            unprovenSince = null;
        return wake;
    }

    // a quiet read that lands ends the wait early
    private async Task<Wake> Wait(long timeoutMs, CancellationToken ct)
    {
        if (quietTrace is not { } trace || trace.IsCompleted)
            return await awaitWake(timeoutMs, ct);
        using var traced = CancellationTokenSource.CreateLinkedTokenSource(ct);
        var woken = awaitWake(timeoutMs, traced.Token);
        // A quiet read that lands first cancels the pending wait, so the loop runs a tick to fold
        // it in; that self-caused cancellation is mapped to a timeout below, while an outer
        // cancellation still throws.
        if (!ReferenceEquals(await Task.WhenAny(woken, trace), woken))
            traced.Cancel();
        try { return await woken; }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested) { return Wake.Timeout; }
    }

    private void Report() => publish(phase, exitIp, leaseExpiresAt, exitDown);

    // each failure waits out the backoff it arms before the next check
    private void BackOff()
    {
        // Each failure doubles the recheck wait up to maxBackoff; a healthy trace resets it to
        // minBackoff.
        recheckAt = now() + recheckBackoff;
        recheckBackoff = Math.Min(recheckBackoff * 2, maxBackoff);
    }
}
