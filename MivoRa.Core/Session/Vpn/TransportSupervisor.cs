using System.Linq;
using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

/// Keeps the session on a working transport path, for the whole client lifetime.
/// Built once with the account and its leased endpoints; xray processes come and go under it.
///
/// A candidate is usable only when it answers the per-request hub challenge; the chosen
/// exit is then proven before the session switches to it. Hubs whose exit turned out to
/// belong to someone else are excluded for the session.
public sealed class TransportSupervisor : ITransportWatch
{
  public const int BulksPerHub = 8;
  public const long BulkWindowMs = 600_000;
  public const long ReportRetryMinMs = 60_000;
  public const long ReportRetryMaxMs = 1_800_000;
  public const long ReportTimeoutMs = 60_000;

  private readonly TransportSelection p;
  private readonly TimeProvider time;

  // Wall-clock time for stored records.
  private readonly Func<long> wallNow;

  private readonly Func<int, long, CancellationToken, Task<Answer>> challenge;
  private readonly Func<int, int, CancellationToken, Task<Bulk>> bulk;
  private readonly Func<int?, Task<bool>> activate;
  private readonly Func<int, CancellationToken, Task<Proof>> prove;
  private readonly TransportMemory memory;
  private readonly Func<Task<string>> networkKey;
  private readonly Func<string> visit;
  private readonly Func<Conditions> conditions;
  private readonly Func<TransportReport, CancellationToken, Task<bool>> upload;
  private readonly Func<IReadOnlyList<TransportEndpoint>, Task<IReadOnlyList<TransportEndpoint>?>> rebuild;
  private readonly CancellationToken probes;
  private readonly NetworkChanges changes;
  private readonly Func<long> proofTimeoutMs;
  private readonly Func<long, CancellationToken, Task> pause;

  // At most this many extra families are challenged, and at most this many families may
  // fail their proof, before an egress fallback gives up.
  private const int EgressFallbacks = 2;

  private static readonly string[] EgressFallbackOrder = ["hysteria2", "reality", "xhttp"];

  // Current list and per-endpoint verified answers swap atomically under gate.
  private IReadOnlyList<TransportEndpoint> candidates;
  private Answer?[] verified;
  private readonly HashSet<string> foreign = [];
  private readonly Dictionary<string, int> picks = [];
  private readonly Dictionary<string, List<long>> sent = [];
  private readonly Lock gate = new();
  private int? held, chosen;
  // The race the chosen index came from, or null when it was not raced.
  private Raced? chosenRace;
  private Phase phase;
  private Phase? chosenPhase;
  private long? upgradeAt;
  private long standbyAt;
  private bool notRunning;
  private long? unknownSince;
  private long? stallQuietAt, silenceQuietAt;
  private Quiet? quietAsked;
  private long route;
  private bool seenStall, seenSilence;
  private bool asking;
  private readonly SemaphoreSlim storing = new(1, 1);
  private string? key, visitId;
  private long keySeen;
  // Bulk samples are budgeted per hub: every candidate of a host shares its allowance.
  private readonly Dictionary<string, List<long>> bulksSent = [];
  private readonly Lock trafficGate = new();
  private readonly SemaphoreSlim reporting = new(1, 1);
  private int unknownWaits;
  private Upgrades upgrades;
  private string? sampledKey;
  private bool measureDue;
  private bool egressChallengeSpent;
  private long reportRetryAt = long.MinValue, reportBackoffMs = ReportRetryMinMs;
  private ValueList<TransportEndpoint>? pending;

  private long Now => time.NowMs();

  /// <paramref name="lease"/> is the leased roster; <paramref name="candidates"/> are the entries
  /// the data plane runs for it, whose indices every callback takes. With no
  /// <paramref name="visit"/> attempts are stored without one; with no <paramref name="pause"/>
  /// waits run on <paramref name="time"/>.
  public TransportSupervisor(IReadOnlyList<TransportEndpoint> lease, IReadOnlyList<TransportEndpoint> candidates,
    TransportSelection p, TimeProvider time, Func<long> wallNow,
    Func<int, long, CancellationToken, Task<Answer>> challenge, Func<int, int, CancellationToken, Task<Bulk>> bulk,
    Func<int?, Task<bool>> activate, Func<int, CancellationToken, Task<Proof>> prove, TransportMemory memory,
    Func<Task<string?>> networkKey, Func<Conditions> conditions,
    Func<TransportReport, CancellationToken, Task<bool>> upload,
    Func<IReadOnlyList<TransportEndpoint>, Task<IReadOnlyList<TransportEndpoint>?>> rebuild, CancellationToken probes,
    Func<string>? visit, NetworkChanges changes, Func<long> proofTimeoutMs, Func<long, CancellationToken, Task>? pause)
  {
    Lease = lease;
    this.candidates = candidates;
    verified = new Answer?[candidates.Count];
    this.p = p;
    this.time = time;
    this.wallNow = wallNow;
    this.challenge = challenge;
    this.bulk = bulk;
    this.activate = activate;
    this.prove = prove;
    this.memory = memory;
    this.networkKey = networkKey!;
    this.conditions = conditions;
    this.upload = upload;
    this.rebuild = rebuild;
    this.probes = probes;
    this.visit = visit ?? (() => null!);
    this.changes = changes;
    this.proofTimeoutMs = proofTimeoutMs;
    this.pause = pause ?? time.Delay;
    Traffic = new TrafficWindow(p);
  }

  public IReadOnlyList<TransportEndpoint> Lease { get; private set; }
  public int? Active { get; private set; }
  public TrafficWindow Traffic { get; }
  private int? Current => chosen ?? Active ?? held;
  public TransportEndpoint? CurrentEntry =>
    Current is { } index ? candidates[index] : null;

  // The announced counters, read straight off the verified answer of the current entry.
  public ExitState? ExitState =>
    Current is { } current ? VerifiedAnswer(current)?.ExitState : null;
  public long? ExitEpoch =>
    Current is { } current ? VerifiedAnswer(current)?.ExitEpoch : null;

  // Set only by Liveness, and only until something restarts the timer: the main loop
  // sleeps until this, else uses LivenessIntervalMs.
  public long? LivenessRecheckMs { get; private set; }

  // The stall verdict the traffic watcher carried, parked until the next Liveness asks,
  // plus the quiet each answer leaves behind.
  public bool StallPending { get { lock (trafficGate) return seenStall || seenSilence; } }
  public Quiet TakeQuiet() { lock (trafficGate) { var q = quietAsked; quietAsked = null; return q; } }
  public bool Holds(Quiet quiet) { lock (trafficGate) return quiet.Route == route; }
  public void Earn(Quiet quiet)
  {
    lock (trafficGate)
    {
      if (quiet.Route != route) return;
      if (quiet.Stall) { stallQuietAt = quiet.At; seenStall = false; }
      if (quiet.Silence) { silenceQuietAt = quiet.At; seenSilence = false; }
    }
  }
  public void Unquiet() { lock (trafficGate) { stallQuietAt = null; silenceQuietAt = null; } }

  public long LivenessIntervalMs => p.LivenessIntervalMs;
  public long EgressIntervalMs => p.EgressIntervalMs;
  public long ExitRecheckMs => p.StallWindowMs;

  public long RecoveryRenewAfterMs => p.RecoveryRenewAfterMs;
  public long RecoveryRenewSpacingMs => p.RecoveryRenewSpacingMs;
  public long RecoveryBackoffMinMs => p.RecoveryBackoffMinMs;
  public long RecoveryBackoffMaxMs => p.RecoveryBackoffMaxMs;

  private Answer? VerifiedAnswer(int i)
  {
    lock (gate) return i < verified.Length ? verified[i] : null;
  }

  /// The current path fails the consumer's network probe. When blocked, the session is
  /// taken down and the path it left is held; otherwise a held path is chosen again.
  public async Task<bool> Hold(bool blocked, CancellationToken ct)
  {
    phase = Phase.Failover;
    if (blocked)
    {
      if ((Active ?? chosen) is { } wouldLeave) lock (gate) picks[Hub(wouldLeave)] = wouldLeave;
      unknownSince = null; LivenessRecheckMs = null;
      if (Current is { } leaving) held = leaving;
      chosen = null; upgradeAt = null;
      return await SwitchTo(null);
    }
    if (held is { } failed) Choose(failed);
    return true;
  }

  /// Re-point the running session at the best other candidate answering now. Fails — and
  /// the session continues on what it has — when nothing else verifies.
  public async Task<bool> Reroute(CancellationToken ct)
  {
    phase = Phase.Failover;
    if (Current is not { } from) return false;
    var order = memory.Order(key!, candidates, p).Order
      .Where(i => i != from && !foreign.Contains(Hub(i)) && Allowed(i)).ToList();
    var answers = order.Count == 0
      ? new OrderedDictionary<int, Answer>()
      : await ChallengeAll(order, ct);
    var first = order.Where(i => answers.GetValueOrDefault(i)?.Usable == true).Select(i => (int?)i).FirstOrDefault();
    if (first is not { } target) { foreign.Clear(); return false; }
    Choose(target);
    memory.Switched(key!, false, p);
    return true;
  }

  public async Task<HoldCheck> RecheckHold(CancellationToken ct)
  {
    phase = Phase.Failover;
    // A changed roster is adopted first; the session goes down rather than stay on
    // an entry of the old roster.
    if (pending is not null)
    {
      if (!await SwitchTo(null)) return HoldCheck.Lost;
      // ApplyPending sets notRunning, so this second SwitchTo(null) is not short-circuited and
      // really stops the old list's worker.
      if (await ApplyPending() && !await SwitchTo(null)) return HoldCheck.Lost;
      if (pending is not null) return HoldCheck.Lost;
    }
    var current = held ?? Active;
    var order = memory.Order(key!, candidates, p).Order;
    // One lane per allowed hub: the pinned lane when it still belongs to the hub, else
    // the session's own, else the hub's first.
    var groups = Enumerable.Range(0, candidates.Count).Where(i => !foreign.Contains(Hub(i)) && Allowed(i))
      .GroupBy(Hub).ToList();
    var asked = groups.Select(g =>
    {
      var all = g.ToList();
      int firstPick;
      // A missing pin becomes -1. The pin only counts while that index still belongs to the group,
      // since an index can be pinned before the roster changes.
      lock (gate) firstPick = picks.TryGetValue(g.Key, out var pin) ? pin : -1;
      return firstPick >= 0 && all.Contains(firstPick) ? firstPick
        : current is { } c && all.Contains(c) ? c
        : all[0];
    }).ToList();
    var answers = await ChallengeAll(asked, ct);
    // A lane that did not answer verified (and was not rate-limited) passes the hub's
    // pin on to its next lane.
    foreach (var (i, answer) in answers)
      if (answer.Outcome is not Outcome.Verified and not Outcome.RateLimited)
      {
        var hubLanes = groups.Single(g => g.Key == Hub(i)).ToList();
        // The pin rotates round-robin through the hub's lanes. For example, with lanes [3, 5, 7] a
        // failing 7 passes the pin to 3.
        lock (gate) picks[Hub(i)] = hubLanes[(hubLanes.IndexOf(i) + 1) % hubLanes.Count];
      }
    foreach (var i in order)
    {
      if (answers.GetValueOrDefault(i)?.Usable != true) continue;
      // Held is reported whenever the new pick shares a hub with the old path, even when the lane
      // changed; Moved means another hub.
      var stayed = current is not null && Hub(i) == Hub(current.Value);
      Choose(i);
      if (i != current) memory.Switched(key!, false, p);
      return stayed ? HoldCheck.Held : HoldCheck.Moved;
    }
    HoldCheck check;
    if (answers.Values.Any(a => a.Outcome == Outcome.Verified))
    {
      // No usable pick but a server that verified: with nothing held, hold the first
      // asked lane that verified.
      if (current is null) held = asked.First(i => answers.GetValueOrDefault(i)?.Outcome == Outcome.Verified);
      check = HoldCheck.Held;
    }
    // Rate-limited everywhere is no decision to make this round.
    else if (current is not null && answers.Values.All(a => a.Outcome == Outcome.RateLimited)) check = HoldCheck.Held;
    else check = HoldCheck.Lost; // nothing verifies any more
    // The foreign exclusion lasts only until a recheck ends without a switch, so a later recheck
    // can retry those hubs.
    foreign.Clear();
    return check;
  }

  /// Stages a changed roster; it is applied by the next recovery or recheck.
  public bool Adopt(IReadOnlyList<TransportEndpoint> endpoints)
  {
    var fresh = TransportKinds.Usable(p.Candidates(endpoints));
    // Staging happens only when the untraced roster differs. Adopting a roster equal to the lease
    // clears any staged change instead.
    pending = fresh.Select(e => e.Untraced).ToValueList()
      != Lease.Select(e => e.Untraced).ToValueList() ? fresh : null;
    return pending is not null;
  }

  /// <summary>
  /// While a roster is staged, only candidates the new roster still lists may be chosen; with
  /// nothing staged every candidate is allowed.
  /// </summary>
  private bool Allowed(int i) =>
    pending is null || ManifestEntries.StillListing(pending, candidates[i]) is not null;

  /// The group unit: the endpoint's hub, or the endpoint itself when it names none.
  private string Hub(int i) => candidates[i].Hub ?? $"endpoint {candidates[i].Id}";
  private int IndexOf(string id)
  {
    for (int i = 0; i < candidates.Count; i++) if (candidates[i].Id == id) return i;
    return -1;
  }

  private async Task<Answer> Ask(int i, long timeoutMs, CancellationToken ct)
  {
    var hub = Hub(i);
    var sentAt = Spend(hub);
    if (sentAt is not { } mark) return new Answer(Outcome.Timeout);
    // Phase and key are read before the awaits because Liveness, Recover or a network change may
    // overwrite them while the challenge is in flight; the attempt is stored under the values it
    // was sent with.
    var asking = phase;
    var seenKey = key;
    var charged = false;
    try
    {
      var visit = await CountedVisit();
      var endpoint = candidates[i];
      var began = Now;
      var answer = await challenge(i, timeoutMs, ct);
      // BadMac and UnknownSession answers are not charged, so the finally block hands their budget
      // slot back; an exception also leaves charged false and returns the slot.
      charged = answer.Outcome is not (Outcome.BadMac or Outcome.UnknownSession);
      if (answer.Outcome == Outcome.Verified)
        lock (gate)
        {
          // The bound check matters because ApplyPending may swap in a shorter verified array
          // while this challenge is pending.
          if (i < verified.Length) verified[i] = answer;
          // A verified answer pins this lane as the hub's pick, which RecheckHold asks first next
          // time.
          picks[hub] = i;
        }
      var observation = Observations.Of(answer);
      if (observation is { } verdict)
        memory.Attempt(seenKey!, asking, endpoint, verdict, Now - began, p, null, visit);
      return answer;
    }
    finally
    {
      // A challenge that was not charged gives its slot in the hub's budget back.
      if (!charged) lock (gate) sent.GetValueOrDefault(hub)?.Remove(mark);
    }
  }

  private long? Spend(string hub)
  {
    lock (gate)
    {
      if (!sent.TryGetValue(hub, out var times)) sent[hub] = times = [];
      var now = Now;
      while (times.Count > 0 && times[0] <= now - p.HubChallengeWindowMs) times.RemoveAt(0);
      // A full budget makes Ask return a Timeout answer without sending anything, so an exhausted
      // hub looks unanswered, not refused.
      if (times.Count >= p.HubChallengeBudget) return null;
      times.Add(now);
      return now;
    }
  }

  // Leaving this hub on an exit the challenge proved missing: excluded for the session.
  public Task<bool> Leave(CancellationToken ct)
  {
    if (Current is { } index) foreign.Add(Hub(index));
    return Recover(first: true, networkChanged: false, ct);
  }

  public void Forgive() { foreign.Clear(); }

  public async Task<Proof?> ProveChosen(Action? blocking, CancellationToken ct)
  {
    if (chosen is not { } index) return null;
    if (chosenPhase is { } choicePhase) phase = choicePhase;
    var raced = chosenRace;
    var passed = Allowed(index) ? await Proven(index, ct) : Proof.Fail;
    // While the proof was awaited, a reroute or recheck may have chosen something else; the result
    // is then only reported and nothing is switched.
    if (chosen != index) return passed;
    if (passed is not Proof.Passed ok)
    {
      // With no session running there is nothing to stay on, so the failed proof is returned to
      // the caller to handle.
      if (Active is null) return passed;
      // The exit named another hub: that hub is out for the session.
      if (passed is Proof.ForeignExit) foreign.Add(Hub(index));
      // With a session running, a failed proof drops the choice and keeps the current path, and
      // the caller gets null.
      chosen = null; upgradeAt = null; return null; // left standing
    }
    int first = index;
    var proven = passed;
    if (raced is not null)
    {
      // Only raced choices search for a better candidate before starting. A null result means the
      // better candidate's exit belongs to the winner's own hub, reported as Foreign.
      if (await StartOn(index, ok.Verified, foreign.ToHashSet(), raced, blocking ?? (() => { }), ct) is not { } on)
        return Proof.Foreign;
      first = on.Item1;
      proven = new Proof.Passed(on.Item2);
    }
    if (!await SwitchTo(first)) return Proof.Fail;
    // upgradeAt is set only by Upgrade, so just discretionary upgrades are counted against the
    // upgrade limiter.
    if (upgradeAt is { } at)
    {
      upgrades.Switched(at);
      memory.Switched(key!, true, p);
    }
    upgradeAt = null;
    return proven;
  }

  private void Choose(int i, Raced? raced = null)
  {
    chosenPhase = phase;
    // Choosing the running index clears chosen, so nothing is left waiting to be proven.
    chosen = i == Active ? null : i;
    held = null;
    upgradeAt = null;
    chosenRace = raced;
  }

  private async Task<Connect> ConnectRace(CancellationToken ct)
  {
    phase = Phase.Connect;
    var start = Now;
    var giveUp = start + p.GiveUpMs;
    bool badMac = false, sawUnknown = false;
    bool exitDown = false; int unanswered = 0;
    long? unknownRun = null;
    var excluded = new HashSet<string>();
    var owed = new List<Owed>();
    // Whether another race plus its proof still fits before the give-up deadline.
    var raceFits = true;
    egressChallengeSpent = false;
    int failedRaces = 0;
    bool again = false;

    // Runs the oldest egress fallback owed by a race whose winner's exit did not answer.
    async Task<Connect?> FallBackNext(long deadline)
    {
      var next = owed[0];
      owed.RemoveAt(0);
      var (done, count, refused) = await FallBack(next, deadline, ct);
      exitDown |= refused;
      unanswered = Math.Max(unanswered, count);
      return done;
    }

    while (true)
    {
      // Between failed races only: the wait follows the retry schedule, and past its
      // end continues only while every hub keeps answering 'unknown session'.
      if (failedRaces > 0 && !again)
      {
        long wait;
        // Failed race n waits RaceRetryWaitsMs[n-1]. Past the schedule, the last wait repeats only
        // while unknown-session runs continue and no bad MAC was seen.
        if (failedRaces - 1 < p.RaceRetryWaitsMs.Count) wait = p.RaceRetryWaitsMs[failedRaces - 1];
        else if (!unknownRun.HasValue || badMac) break;
        else wait = p.RaceRetryWaitsMs[^1];
        // The wait is skipped and the connect ends if waiting would reach the give-up deadline.
        // For example, with GiveUpMs 60000, 55000 spent and a wait of 8000, the connect stops.
        if (Now - start + wait >= p.GiveUpMs) break;
        await pause(wait, ct);
      }
      again = false;
      await ReadKey();
      var raceKey = key!;
      var order = memory.Order(key!, candidates, p);
      var pool = order.Order.Where(i => !excluded.Contains(Hub(i))).ToList();
      if (pool.Count == 0 || !raceFits)
      {
        // Nothing left to race, or no headroom for another race: only owed fallbacks remain.
        if (owed.Count == 0) break;
        var served = await FallBackNext(giveUp);
        if (served is not null) return served;
        again = true;
        continue;
      }
      // Remembered-best racing applies only when the pool still starts with the memory's top pick,
      // since excluded hubs may have removed it.
      var race = await RunRace(pool, order.RememberedBest && pool[0] == order.Order[0], ct);
      if (race.Winner >= 0)
      {
        var index = pool[race.Winner];
        var result = await Proven(index, ct);
        if (result.Proven is { } proven &&
            await StartOn(index, proven, excluded.Concat(foreign).ToHashSet(), Race(race, pool), null, ct) is { } on)
        {
          if (!await SwitchTo(on.Item1)) return new Connect.Down(TunnelEndReason.Failed, $"xray did not start on candidate {on.Item1}");
          Connected();
          return new Connect.Up(on.Item1, on.Item2);
        }
        // The winner's hub is out for this connect.
        excluded.Add(Hub(index));
        again = true;
        // Only an exit that failed its proof while the hub did not announce it as degraded earns a
        // fallback over the hub's other families. A degraded exit counts as exit down.
        if (Unanswered(result, race.Outcomes[race.Winner]!))
        {
          Demote(index, raceKey);
          var hub = Hub(index);
          owed.Add(new Owed(index,
            [.. race.Answered().Order().Where(n => n != race.Winner && Hub(pool[n]) == hub)
              .Select(n => (pool[n], race.Outcomes[n]!))],
            race.Failed().Select(n => pool[n]).ToHashSet()));
          unanswered = Math.Max(unanswered, 1);
          // Further races stop once a race timeout plus a proof no longer fit before the deadline;
          // owed fallbacks can still run.
          raceFits = Now + p.RaceTimeoutMs + proofTimeoutMs() <= giveUp;
        }
        else exitDown = true;
        continue;
      }
      failedRaces++;
      var outcomes = race.Outcomes.OfType<Answer>().Select(a => a.Outcome).ToList();
      badMac |= outcomes.Contains(Outcome.BadMac);
      exitDown |= outcomes.Contains(Outcome.Verified);
      sawUnknown |= outcomes.Contains(Outcome.UnknownSession);
      // A race in which every hub names no session starts the session-not-ready clock.
      unknownRun = outcomes.Count > 0 && outcomes.All(o => o == Outcome.UnknownSession)
        ? unknownRun ?? Now : null;
      if (!badMac && unknownRun is { } since && Now - since >= p.SessionNotReadyMs) break;
      // After unknown-session answers, the fallback deadline is moved forward by one race and one
      // proof, so time remains for another race.
      var waitMs = outcomes.Contains(Outcome.UnknownSession) ? p.RaceTimeoutMs + proofTimeoutMs() : 0L;
      if (owed.Count > 0 &&
          await FallBackNext(giveUp - waitMs) is { } fellBack) return fellBack;
    }
    var detail = unanswered > 0 ? $"; egress_unanswered:{unanswered}" : "";
    // Reasons are checked by priority: interference first, then exit, then unreachable, and
    // session-not-ready only when nothing else applies.
    if (badMac) return new Connect.Down(TunnelEndReason.NetworkInterference, "a candidate answered the hub challenge with a bad MAC" + detail);
    if (exitDown) return new Connect.Down(TunnelEndReason.ExitUnavailable, "no hub that answers has a usable exit" + detail);
    if (unanswered > 0) return new Connect.Down(TunnelEndReason.ServersUnreachable, "a hub answered usable but no exit trace answered through it" + detail, unanswered);
    if (sawUnknown) return new Connect.Down(TunnelEndReason.SessionNotReady, "the hub does not know the session");
    return new Connect.Down(TunnelEndReason.ServersUnreachable, "no candidate answered the hub challenge");
  }

  private static bool Unanswered(Proof proof, Answer said) =>
    proof is Proof.Failed && said.ExitState != Vpn.ExitState.Degraded;

  private void Demote(int i, string k) =>
    memory.Record(k, candidates[i], new Answer(Outcome.Timeout), p, null, false);

  private sealed record Raced(List<int> Answered, List<int> Pool, HashSet<int> Failed);

  private sealed record Owed(int Winner, List<(int Index, Answer Answer)> Passed, HashSet<int> Failed);

  /// Tries the winner hub's other egress families, one at a time, until one proves its
  /// exit: lanes that already answered in the race are proven directly, others are
  /// challenged first (at most one fresh challenge per connect).
  private async Task<(Connect?, int, bool)> FallBack(Owed owed, long deadline, CancellationToken ct)
  {
    var hub = Hub(owed.Winner);
    var unanswered = new List<string> { candidates[owed.Winner].Kind };
    var passedOver = new List<string>();
    int asked = 0;
    // The winner's own family starts the unanswered list. With EgressFallbacks 2, at most one
    // extra family can fail its proof before giving up.
    while (asked < EgressFallbacks && unanswered.Count < EgressFallbacks)
    {
      var kind = EgressFallbackOrder.FirstOrDefault(k => !unanswered.Contains(k) && !passedOver.Contains(k));
      if (kind is null) break;
      await ReadKey();
      var stepKey = key!;
      var step = owed.Passed.Where(x => candidates[x.Index].Kind == kind)
        .Select(x => ((int Index, Answer Answer)?)x).FirstOrDefault();
      if (step is null)
      {
        var gateway = memory.Order(key!, candidates, p).Order
          .Where(i => Hub(i) == hub && candidates[i].Kind == kind && !owed.Failed.Contains(i))
          .Select(i => (int?)i).FirstOrDefault();
        // The proof must also fit before the deadline, or the step cannot finish.
        if (egressChallengeSpent || gateway is not { } target || Now + p.ChallengeTimeoutMs + proofTimeoutMs() > deadline)
        { passedOver.Add(kind); continue; }
        egressChallengeSpent = true;
        asked++;
        var answer = await Ask(target, p.ChallengeTimeoutMs, ct);
        Record(target, answer);
        if (answer.Outcome != Outcome.Verified)
        { passedOver.Add(kind); continue; }
        // A verified gateway announcing its exit unavailable ends the fallback with the exit
        // reported down, not unanswered.
        if (answer.ExitState == Vpn.ExitState.Unavailable) return (null, unanswered.Count, true);
        step = (target, answer);
      }
      else
      {
        if (Now + proofTimeoutMs() > deadline) break;
        asked++;
      }
      var (index, said) = step.Value;
      var proof = await Proven(index, ct);
      if (proof.Proven is { } proven)
      {
        if (!await SwitchTo(index))
          return (new Connect.Down(TunnelEndReason.Failed, $"xray did not start on candidate {index}"), unanswered.Count, false);
        Connected();
        return (new Connect.Up(index, proven), unanswered.Count, false);
      }
      if (!Unanswered(proof, said)) return (null, unanswered.Count, true);
      Demote(index, stepKey);
      unanswered.Add(kind);
    }
    return (null, unanswered.Count, false);
  }

  public async Task<Connect> ConnectAsync(long? startedAt = null, CancellationToken ct = default)
  {
    // The connect clock starts at the caller's start when it already spent part of the budget.
    var began = startedAt ?? Now;
    var race = await ConnectRace(ct);
    // A Failed end means xray did not start locally, so it is not recorded as a connect outcome
    // for this network.
    if (race is not Connect.Down { Reason: TunnelEndReason.Failed })
      memory.ConnectEnded(race is Connect.Up up ? candidates[up.Index] : null, Now - began, p);
    return race;
  }

  // A connection was just verified on the current path: the standby timer restarts from now.
  private void Connected()
  {
    upgrades = new Upgrades(memory.Network(key!, p)?.LastDiscretionarySwitchAt, p);
    standbyAt = Now + StandbyInterval();
  }

  private async Task ReadKey() { keySeen = changes.Count; key = await networkKey(); visitId = visit(); }

  private async Task<string?> CountedVisit()
  {
    if (visitId is null && memory.DiagnosticsOn) { await networkKey(); visitId = visit(); }
    return visitId;
  }

  public async Task<bool> Liveness(bool force, CancellationToken ct)
  {
    phase = Phase.Check;
    LivenessRecheckMs = null; // restarted at the timer below; the recovery path sets it
    // Proven traffic skips the challenge only when the current answer announced no exit epoch; a
    // forced check always challenges.
    lock (trafficGate)
      if (!force && Traffic.Proved() && ExitEpoch is null) return true;
    if (Current is not { } current) return false;
    bool stall, silence;
    lock (trafficGate)
    {
      stall = seenStall || Traffic.Stalling();
      silence = seenSilence || Traffic.Silent();
      seenStall = false; seenSilence = false;
      // While asking is set, OnTraffic reports nothing, so the stall verdict consumed here is not
      // raised a second time during the check.
      asking = true;
    }
    try { return await Check(current, stall, silence, ct); }
    finally { lock (trafficGate) asking = false; }
  }

  // Two concurrent challenges to the current hub; the first usable answer wins.
  private async Task<bool> Check(int current, bool stall, bool silence, CancellationToken ct)
  {
    var results = System.Threading.Channels.Channel.CreateUnbounded<Answer>();
    using var both = CancellationTokenSource.CreateLinkedTokenSource(probes);
    for (var n = 0; n < 2; n++)
      _ = Async.Launch<bool>(async () => results.Writer.TryWrite(await Ask(current, p.ActiveChallengeTimeoutMs, both.Token)));
    var answers = new List<Answer>();
    try
    {
      while (answers.Count < 2)
      {
        var next = await results.Reader.ReadAsync(ct);
        answers.Add(next);
        if (next.Usable) break;
      }
    }
    finally { Async.Stop(both); }
    // A verified but unusable answer still counts as alive; only usable answers on the active path
    // park a quiet request.
    var verified = answers.FirstOrDefault(x => x.Usable) ?? answers.FirstOrDefault(x => x.Outcome == Outcome.Verified);
    if (verified is not null)
    {
      unknownSince = null;
      // A carried stall or silence on the active path is parked as a quiet request.
      if (verified.Usable && current == Active && (stall || silence))
        lock (trafficGate)
        {
          // Flags of an earlier unclaimed request on the same route are merged. A request from an
          // older route is dropped.
          var q = quietAsked is { } prior && prior.Route == route ? prior : null;
          quietAsked = new Quiet(stall || q?.Stall == true, silence || q?.Silence == true, Now, route);
        }
      return true;
    }
    if (answers.Any(x => x.Outcome == Outcome.RateLimited)) return true;
    var last = answers.Last();
    if (answers.All(x => x.Outcome == Outcome.UnknownSession))
    {
      if (unknownSince is null) { unknownSince = Now; unknownWaits = 0; }
      if (Now - unknownSince < p.SessionNotReadyMs)
      {
        // Rechecked on the retry schedule while the hub does not know the session yet.
        var waits = p.RaceRetryWaitsMs;
        // Rechecks follow the race retry schedule and then repeat its last wait, until
        // SessionNotReadyMs has passed since the first unknown answer.
        LivenessRecheckMs = unknownWaits < waits.Count ? waits[unknownWaits] : waits[^1];
        unknownWaits++;
        return true;
      }
    }
    unknownSince = null;
    // The last answer is recorded only once the path is judged dead. Unknown-session answers
    // inside the grace period are not recorded.
    Record(current, last);
    return false;
  }

  public async Task<bool> Recover(bool first, bool networkChanged, CancellationToken ct)
  {
    phase = Phase.Failover; // the active measurement no longer applies
    await ReadKey();
    unknownSince = null; LivenessRecheckMs = null;
    var previous = Current;
    chosen = null; upgradeAt = null;
    if (!await SwitchTo(null)) return false;
    // A changed roster re-indexes the candidates, so the old index means nothing then.
    var failed = await ApplyPending() ? null : previous;
    if (pending is not null) return false;
    // notRunning after ApplyPending forces a real stop, because SwitchTo(null) short-circuits when
    // Active is already null and running.
    if (notRunning && !await SwitchTo(null)) return false;
    held = null;
    var order = memory.Order(key!, candidates, p);
    var pool = order.Order.Where(i => !foreign.Contains(Hub(i))).ToList();
    if (pool.Count == 0) { foreign.Clear(); return false; }
    // On a first recovery the path that just failed is left out, unless it is all there is.
    var race = pool.Where(i => !first || i != failed).ToList();
    // When the failed path is the only one left, it is raced anyway.
    if (race.Count == 0) race = pool;
    var raced = await RunRace(race, order.RememberedBest && race[0] == order.Order[0], ct);
    if (raced.Winner < 0)
    {
      // Nothing clean: hold a candidate that verified, if any.
      var firstVerified = Array.FindIndex(raced.Outcomes, a => a?.Outcome == Outcome.Verified);
      held = firstVerified < 0 ? null : race[firstVerified];
      if (held is null) foreign.Clear();
      return held is not null;
    }
    var index = race[raced.Winner];
    // Only a race after a network change goes through StartOn's search for a better candidate.
    Choose(index, networkChanged ? Race(raced, race) : null);
    if (index != failed)
      memory.Switched(key!, false, p);
    return true;
  }

  private async Task<bool> ApplyPending()
  {
    if (pending is not { } list) return false;
    var fresh = await rebuild(list);
    // A null or empty rebuild leaves pending set, and callers treat that as a lost path.
    if (fresh is not { Count: > 0 }) return false; // transient: retried on the next occasion
    pending = null;
    Lease = list;
    lock (gate)
    {
      // Under the same gate as the verified store.
      candidates = fresh;
      // Old answers are dropped because indices now point into the new list.
      verified = new Answer[fresh.Count];
      picks.Clear();
    }
    held = null;
    chosen = null;
    notRunning = true; // the old list's worker closed with its connection
    return true;
  }

  /// The network changed: every allowed candidate is challenged once, and the session
  /// stays on its current path unless a better usable candidate ranks above it.
  public async Task<bool> NetworkChanged(CancellationToken ct)
  {
    phase = Phase.Check;
    lock (trafficGate)
    {
      stallQuietAt = silenceQuietAt = null;
      seenStall = seenSilence = false;
      // Bumping the route invalidates quiet requests taken before the change, through the Holds
      // and Earn checks.
      route++;
    }
    await ReadKey();
    var answers = await ChallengeAll([.. Enumerable.Range(0, candidates.Count).Where(Allowed)], ct);
    var usable = answers.Where(x => x.Value.Usable).Select(x => x.Key)
      .Where(i => !foreign.Contains(Hub(i))).ToHashSet();
    var records = memory.Network(key!, p)?.Endpoints ?? new OrderedDictionary<string, EndpointRecord>();
    var samples = memory.Samples(records, candidates)
      .Select(s => s with { Verified = usable.Contains(s.Index) }).ToList();
    var best = TransportSelector.Rank(samples, p.FastKbps).FirstOrDefault();
    bool stay;
    if (Current is not { } current) stay = false;
    else if (answers.GetValueOrDefault(current)?.Outcome == Outcome.RateLimited) stay = true;
    else if (best is null) stay = answers.GetValueOrDefault(current)?.Outcome == Outcome.Verified;
    else stay = usable.Contains(current) && !Better(best, samples[current]);
    // The standby timer and upgrade limiter restart even when the session moves on to a new
    // choice.
    Connected();
    if (stay) return true;
    if (best is null) return false;
    Choose(best.Index, new Raced(
      answers.Keys.Where(usable.Contains).ToList(),
      Enumerable.Range(0, candidates.Count).Where(Allowed).ToList(),
      answers.Where(x => x.Value.Outcome != Outcome.RateLimited && !x.Value.Usable).Select(x => x.Key).ToHashSet()));
    memory.Switched(key!, false, p);
    return true;
  }

  // Idle ticks grade standby hubs, measure the next unmeasured endpoint and look for an upgrade.
  public async Task<bool> Background(CancellationToken ct)
  {
    measureDue = false;
    phase = Phase.Check;
    var conditions = this.conditions();
    if (Active is not { } active) return false;
    var fresh = false;
    if (conditions.Awake && Now >= standbyAt)
    {
      standbyAt = Now + StandbyInterval();
      await ChallengeAll([.. Enumerable.Range(0, candidates.Count).Where(i => i != active && Allowed(i))], ct);
      fresh = true;
    }
    var measured = conditions.Awake && !conditions.Saver && await MeasureNext(active, conditions.Metered, ct);
    // A measurement grades fresh only when it finished the network's pass; while more endpoints
    // are due, no upgrade is weighed yet.
    if (measured && !measureDue) fresh = true;
    // A fresh grading competes only when no switch is already pending.
    return fresh && chosen is null && await Upgrade(active, ct);
  }

  /// Uploads the due transport report; a failed or unacknowledged upload is retried
  /// with a doubling backoff.
  public async Task Report(CancellationToken ct)
  {
    // Wait(0) lets a second concurrent call return at once instead of queueing behind the upload.
    if (!reporting.Wait(0)) return;
    try
    {
      if (Now < reportRetryAt) return;
      var report = memory.DueReport(p);
      if (report is null) return;
      // A timed-out upload and a refused one both stay unsettled.
      var (answered, accepted) = await Async.WithTimeout(time, ReportTimeoutMs, async token => await upload(report, token), ct);
      if (answered && accepted)
      {
        memory.Reported(report);
        reportRetryAt = long.MinValue; reportBackoffMs = ReportRetryMinMs;
        return;
      }
      reportRetryAt = Now + reportBackoffMs;
      // Backoff doubles from 60 s to a 30 min cap: 60, 120, 240 … 1800 s. A success resets it.
      reportBackoffMs = Math.Min(reportBackoffMs * 2, ReportRetryMaxMs);
    }
    finally { reporting.Release(); }
  }

  private async Task<Proof> Proven(int i, CancellationToken ct)
  {
    var atPhase = phase;
    var seen = key!;
    var visit = await CountedVisit();
    var endpoint = candidates[i];
    var began = Now;
    var answer = await prove(i, ct);
    memory.Attempt(seen, atPhase, endpoint, Observations.Of(answer), Now - began, p, null, visit);
    return answer;
  }

  public long? NextDueAt() =>
    measureDue ? Now
    : standbyAt == long.MaxValue ? null
    : standbyAt;

  /// The consumer permanently stopped driving channels (Stop): the worker exited and memory is final.
  public void Halted() => notRunning = true;

  /// Feeds the tunnel's counters into the traffic window. Returns true when a stall or
  /// silence is detected outside its quiet period; the verdict is parked for the next
  /// Liveness. Nothing is reported while a liveness check is asking.
  public bool OnTraffic(long rx, long rxPackets, long tx)
  {
    var t = Now;
    bool Quiet(long? at) => at is { } a && t - a < p.LivenessIntervalMs;
    lock (trafficGate)
    {
      Traffic.Add(t, rx, rxPackets, tx);
      if (asking) return false;
      var stall = Traffic.Stalling(); var silence = Traffic.Silent();
      // Each kind is suppressed only for LivenessIntervalMs after its quiet was earned. A reported
      // verdict restarts the window so it is not raised again at once.
      if (stall && !Quiet(stallQuietAt) || silence && !Quiet(silenceQuietAt))
      {
        seenStall |= stall; seenSilence |= silence;
        Traffic.Restart();
        return true;
      }
    }
    return false;
  }

  /// Measures the next unmeasured endpoint of the current network. Starts a measuring
  /// pass once per network when none is running and no fresh sample exists. Sets
  /// measureDue when more endpoints remain.
  private async Task<bool> MeasureNext(int active, bool metered, CancellationToken ct)
  {
    var netKey = key!;
    var seen = keySeen;
    // A network change since the key was read means the stored key is stale, so nothing is
    // measured.
    if (changes.Count != seen) return false;
    var stored = memory.Network(netKey, p);
    var waiting = stored is null ? null : NextUnit(stored);
    if (waiting is null)
    {
      // A pass starts once per network key per supervisor, and only when no sample is younger than
      // SampleMaxAgeMs.
      if (sampledKey == netKey || FreshSample()) return false;
      sampledKey = netKey;
      // The active endpoint is queued first, then every candidate in list order.
      memory.Measuring(netKey, new[] { active }.Concat(Enumerable.Range(0, candidates.Count)).Distinct().Select(i => candidates[i].Id), p);
      stored = memory.Network(netKey, p);
      waiting = stored is null ? null : NextUnit(stored);
      if (waiting is null) return false;
    }
    var measured = await Unit(waiting.Value, metered, netKey, seen, null, ct);
    measureDue = measured && memory.Network(netKey, p) is { } after && NextUnit(after) is not null;
    return measured;
  }

  // The first unmeasured, allowed endpoint without recorded failures.
  private int? NextUnit(NetworkRecord record)
  {
    foreach (var id in record.Unmeasured)
    {
      var i = IndexOf(id);
      if (i >= 0 && Allowed(i) && (record.Endpoints.GetValueOrDefault(id)?.ConsecutiveFailures ?? 0) == 0)
        return i;
    }
    return null;
  }

  private bool FreshSample()
  {
    var records = memory.Network(key!, p)?.Endpoints ?? new OrderedDictionary<string, EndpointRecord>();
    var wall = wallNow();
    return records.Values.Any(r => r.SampledAt is { } at && wall - at < p.SampleMaxAgeMs);
  }

  /// One measurement unit: a challenge, and on a verified answer a timed second challenge
  /// and a bulk sample. Stored only while the network has not changed since it began.
  private async Task<bool> Unit(int i, bool metered, string network, long seen, HashSet<int>? ended, CancellationToken ct)
  {
    var endpoint = candidates[i];
    var answer = await Ask(i, p.ChallengeTimeoutMs, ct);
    if (answer.Outcome == Outcome.RateLimited) return false;
    var at = wallNow();
    long? rtt = null, kbps = null;
    if (answer.Outcome == Outcome.Verified)
    {
      var began = Now;
      // The first challenge warms the path, and the second, timed one gives the round-trip time.
      // The bulk sample runs only after both verified.
      if ((await Ask(i, p.ChallengeTimeoutMs, ct)).Outcome == Outcome.Verified)
      {
        rtt = Now - began;
        kbps = await SampleBulk(i, metered, ct);
      }
    }
    await storing.WaitAsync(ct);
    try
    {
      ct.ThrowIfCancellationRequested();
      // Records are dropped if the network changed while measuring, so a sample is never filed
      // under the wrong network.
      if (changes.Count != seen) return false;
      memory.Record(network, endpoint, answer, p, at, true);
      if (answer.Outcome == Outcome.Verified) memory.Sample(network, endpoint.Id, rtt, kbps, p);
      memory.Measured(network, endpoint.Id, p);
      ended?.Add(i);
    }
    finally { storing.Release(); }
    return true;
  }

  private async Task<long?> SampleBulk(int i, bool metered, CancellationToken ct)
  {
    var hub = Hub(i);
    var sentAt = SpendBulk(hub);
    if (sentAt is not { } mark) return null;
    var answer = await bulk(i, metered ? p.BulkBytesMetered : p.BulkBytesUnmetered, ct);
    // A refused bulk returns its slot. With BulksPerHub 8 and a 600 s window, a hub gets at most 8
    // accepted samples every 10 minutes.
    if (!answer.Accepted) lock (gate) bulksSent.GetValueOrDefault(hub)?.Remove(mark);
    return answer.Kbps;
  }

  // Per hub, not per candidate: candidates of one host share its allowance.
  private long? SpendBulk(string hub)
  {
    lock (gate)
    {
      if (!bulksSent.TryGetValue(hub, out var times)) bulksSent[hub] = times = [];
      var now = Now;
      while (times.Count > 0 && times[0] <= now - BulkWindowMs) times.RemoveAt(0);
      if (times.Count >= BulksPerHub) return null;
      times.Add(now);
      return now;
    }
  }

  private static Raced Race(Race race, List<int> pool) => new(
    race.Answered().Select(n => pool[n]).ToList(), pool,
    race.Failed().Select(n => pool[n]).ToHashSet());

  /// The winner, then one answering lane per other hub, then one lane of each remaining
  /// allowed hub that did not fail, then the answering hubs' other lanes.
  private List<int> Order(int winner, Raced race, IReadOnlySet<string> excluded, IReadOnlySet<int> failedHere)
  {
    var answered = race.Answered.Where(i => i != winner && !excluded.Contains(Hub(i))).ToList();
    var hubs = new HashSet<string> { Hub(winner) };
    // HashSet.Add filters duplicates, so only the first answering lane of each hub other than the
    // winner's enters firsts.
    var firsts = answered.Where(i => hubs.Add(Hub(i))).ToList();
    var rest = candidates.Select((e, i) => (e, i)).ToList();
    var remaining = new List<int>();
    foreach (var (e, i) in rest)
      if (!excluded.Contains(Hub(i)) && !hubs.Contains(Hub(i)) && !race.Failed.Contains(i) && !failedHere.Contains(i) &&
          Allowed(i) && hubs.Add(Hub(i))) remaining.Add(i);
    var order = new List<int> { winner };
    order.AddRange(firsts);
    order.AddRange(remaining);
    order.AddRange(answered.Where(i => !firsts.Contains(i)));
    return order;
  }

  /// Within the connect selection budget, looks for a better candidate than the proven
  /// winner: from fresh samples, or by measuring the race order first. Returns the winner
  /// itself when nothing better proves, and null when the better candidate's exit belongs
  /// to the winner's own hub.
  private async Task<(int, Verified)?> StartOn(int winner, Verified proven, IReadOnlySet<string> excluded, Raced race, Action? blocking, CancellationToken ct)
  {
    var budget = p.ConnectSelectionBudgetMs;
    var network = key!;
    var seen = keySeen;
    if (budget <= 0 || changes.Count != seen) return (winner, proven);
    var started = Now;
    Sample? stored = null;
    if (FreshSample())
    {
      stored = Preferred(Samples(), winner, excluded);
      if (stored is null) return (winner, proven);
    }
    var c = conditions();
    var records = memory.Network(network, p)?.Endpoints ?? new OrderedDictionary<string, EndpointRecord>();
    var failing = Enumerable.Range(0, candidates.Count)
      .Where(i => (records.GetValueOrDefault(candidates[i].Id)?.ConsecutiveFailures ?? 0) > 0).ToHashSet();
    var order = Order(winner, race, excluded, failing);
    if (stored is null)
    {
      if (sampledKey == network || !c.Awake || c.Saver || order.Count < 2) return (winner, proven);
      sampledKey = network;
      memory.Measuring(network, order.Concat(race.Pool).Concat(Enumerable.Range(0, candidates.Count)).Distinct().Select(i => candidates[i].Id), p);
    }
    // When a blocking callback is given, the running session goes down before measuring, so the
    // measurement traffic runs without the tunnel.
    if (blocking is not null && Active is not null)
    {
      blocking();
      if (!await SwitchTo(null)) return (winner, proven);
    }
    var stepCts = CancellationTokenSource.CreateLinkedTokenSource(probes);
    var step = Async.Launch<(int, Proof)?>(async () =>
    {
      var target = stored;
      if (target is null)
      {
        // Measure the race order for part of the budget, leaving room for a challenge and a proof.
        var ended = new HashSet<int>();
        var measuringCts = CancellationTokenSource.CreateLinkedTokenSource(stepCts.Token);
        var measuring = Async.Launch(async () =>
        {
          foreach (var i in order) await Unit(i, c.Metered, network, seen, ended, measuringCts.Token);
        });
        try
        {
          // Measuring gets the budget minus one challenge and one proof, but never less than half
          // the budget. For example, with a budget of 10000, challenge 2000 and proof 3000, it
          // gets 5000 ms.
          await Async.WithTimeout(time, started + Math.Max(budget - p.ChallengeTimeoutMs - proofTimeoutMs(), budget / 2) - Now,
            cc => measuring.WaitAsync(cc), stepCts.Token);
        }
        finally { Async.Stop(measuringCts); }
        HashSet<int> done;
        // Taking storing waits for any in-flight store, so ended is read only after the store it
        // may still receive.
        await storing.WaitAsync(stepCts.Token);
        try { done = [.. ended]; }
        finally { storing.Release(); }
        target = Preferred(Samples().Where(s => done.Contains(s.Index)).ToList(), winner, excluded);
        if (target is null) return null;
      }
      var answer = await Ask(target.Index, p.ChallengeTimeoutMs, stepCts.Token);
      if (changes.Count == seen) Record(target.Index, answer);
      if (!answer.Usable) return null;
      return (target.Index, await Proven(target.Index, stepCts.Token));
    });
    (bool, (int, Proof)?) result;
    try
    {
      // A network change ends the step without a result.
      result = await Async.WithTimeout<(int, Proof)?>(time, budget - (Now - started), async cc =>
      {
        using var changeCts = CancellationTokenSource.CreateLinkedTokenSource(cc);
        var changed = changes.Since(seen, changeCts.Token);
        var first = await Task.WhenAny(step, changed);
        Async.Stop(changeCts);
        return first == step ? await step : null;
      }, ct);
    }
    finally { Async.Stop(stepCts); }
    if (!result.Item1 || result.Item2 is not { } outcome) return (winner, proven);
    if (outcome.Item2 is Proof.ForeignExit)
    {
      // A foreign exit on the winner's own hub makes the winner suspect too, so the connect must
      // treat this hub as out.
      if (Hub(outcome.Item1) == Hub(winner)) return null;
      foreign.Add(Hub(outcome.Item1));
    }
    return outcome.Item2.Proven is { } better ? (outcome.Item1, better) : (winner, proven);
  }

  // Stored samples of the current network; candidates no longer listed count as unverified.
  private List<Sample> Samples() =>
    memory.Samples(memory.Network(key!, p)?.Endpoints ?? new OrderedDictionary<string, EndpointRecord>(), candidates)
      .Select(s => Allowed(s.Index) ? s : s with { Verified = false }).ToList();

  // The best-ranked other candidate worth upgrading to from a verified winner, or null.
  private Sample? Preferred(List<Sample> samples, int winner, IReadOnlySet<string> excluded)
  {
    var current = samples.FirstOrDefault(s => s.Index == winner && s.Verified);
    if (current is null) return null;
    var best = TransportSelector.Rank(samples, p.FastKbps).FirstOrDefault(s => s.Index != winner && !excluded.Contains(Hub(s.Index)));
    return best is not null && TransportSelector.UpgradeWorth(current, best, p) ? best : null;
  }

  private async Task<bool> Upgrade(int active, CancellationToken ct)
  {
    var samples = Samples();
    // Hubs whose exit proved foreign are skipped before comparison.
    var best = TransportSelector.Rank(samples, p.FastKbps).FirstOrDefault(s => !foreign.Contains(Hub(s.Index)));
    if (best is null || best.Index == active) return false;
    var at = wallNow();
    // samples is indexed by candidate index here, so it must hold one sample per candidate in list
    // order.
    if (!upgrades.Evaluate(at, samples[active], best)) return false;
    var answer = await Ask(best.Index, p.ChallengeTimeoutMs, ct);
    Record(best.Index, answer);
    if (!answer.Usable) return false;
    Choose(best.Index); upgradeAt = at; return true;
  }

  private bool Better(Sample x, Sample y) => TransportSelector.Measured(p.FastKbps).Compare(x, y) < 0;

  private long StandbyInterval() =>
    conditions().Metered ? p.StandbyIntervalMeteredMs : p.StandbyIntervalUnmeteredMs;

  // Races the pool and records every answer that came back at one common time.
  private async Task<Race> RunRace(List<int> pool, bool rememberedBest, CancellationToken ct)
  {
    var race = await TransportSelector.RunRace(pool.Count, rememberedBest, p, time,
      (n, c) => Ask(pool[n], p.ChallengeTimeoutMs, c), probes, ct);
    var at = wallNow();
    for (var n = 0; n < race.Outcomes.Length; n++)
      if (race.Outcomes[n] is { } answer) Record(pool[n], answer, at);
    return race;
  }

  /// Challenges every candidate of the pool, staggered and bounded by the race
  /// concurrency, and records the answers.
  private async Task<OrderedDictionary<int, Answer>> ChallengeAll(List<int> pool, CancellationToken ct)
  {
    var slots = new SemaphoreSlim(p.RaceConcurrency);
    var answers = new OrderedDictionary<int, Answer>();
    using var scope = CancellationTokenSource.CreateLinkedTokenSource(ct);
    var tasks = pool.Select((i, n) => Async.Launch(async () =>
    {
      // Challenge n starts after n times RaceStaggerMs, and at most RaceConcurrency challenges are
      // in flight at once.
      await pause(n * p.RaceStaggerMs, scope.Token);
      await slots.WaitAsync(scope.Token);
      Answer answer;
      try { answer = await Ask(i, p.ChallengeTimeoutMs, scope.Token); }
      finally { slots.Release(); }
      lock (answers) answers[i] = answer;
    })).ToList();
    try { await Task.WhenAll(tasks); }
    catch
    {
      // Stop the rest and let every challenge finish before the failure surfaces.
      Async.Stop(scope);
      foreach (var task in tasks)
      {
        try { await task; } catch { }
      }
      throw;
    }
    // Answers are recorded only after all challenges finished; a failure records none of them.
    foreach (var (i, answer) in answers) Record(i, answer);
    return answers;
  }

  /// Stores a completed answer in the network's memory; rate-limited answers are no evidence.
  private void Record(int i, Answer answer, long? at = null)
  {
    if (answer.Outcome == Outcome.RateLimited) return;
    memory.Record(key!, candidates[i], answer, p, at ?? wallNow(), true);
  }

  private async Task<bool> SwitchTo(int? index)
  {
    // A running session already on this index is left alone and the route is not bumped.
    // notRunning forces a real activation even when Active matches.
    if (index == Active && !notRunning) return true;
    // Under the same gate the traffic callback takes, so no verdict of the old
    // connection lands on the new one.
    lock (trafficGate)
    {
      stallQuietAt = silenceQuietAt = null;
      seenStall = seenSilence = false;
      route++;
    }
    var ok = await activate(index);
    notRunning = !ok;
    // A failed activation leaves no active path, and notRunning then forces the next SwitchTo to
    // call activate again.
    Active = ok ? index : null;
    if (ok && index is { })
    {
      held = null; chosen = null;
    }
    return ok;
  }
}
