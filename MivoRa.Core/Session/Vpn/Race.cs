/*
 * Times a race among numbered challenge slots. It launches them under a concurrency cap and a
 * stagger, times out slow ones, and picks a winner once the first usable answer's grace period
 * ends. Times are milliseconds since race start. Callers pass answers to Result, call Advance to
 * launch slots and settle the race, and sleep until Wake. Slot 0 is the remembered best when
 * rememberedBest is set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace MivoRa.Session.Vpn;


public sealed class Race
{
    private readonly bool rememberedBest;
    /// <summary>
    /// Launch and finish times per slot, with -1 meaning not yet; a slot is running while launched
    /// is set and done is not.
    /// </summary>
    private readonly long[] launched;
    private readonly long[] done;
    private TransportSelection policy;

    public Race(int size, bool rememberedBest, TransportSelection policy)
    {
        this.rememberedBest = rememberedBest;
        this.policy = policy;
        launched = Enumerable.Repeat(-1L, size).ToArray();
        done = Enumerable.Repeat(-1L, size).ToArray();
        Outcomes = new Answer[size];
        first = -1;
        last = -1;
        DecidedAt = -1;
        Winner = -1;
    }

    public Answer?[] Outcomes { get; }
    public long DecidedAt { get; private set; }
    public int Winner { get; private set; }
    public bool Decided => DecidedAt >= 0;
    private long first;
    private long last;

    public void Result(int i, Answer answer, long at)
    {
        // Drops answers that are late, duplicate, arrive after the decision, or belong to slots
        // that were never launched.
        if (Decided || launched[i] < 0 || done[i] >= 0)
            return;
        var deadline = launched[i] + policy.ChallengeTimeoutMs;
        // A late answer is clamped to its deadline and recorded as a timeout: launched at 100 with
        // a 500 ms timeout and arriving at 700, it gives done 600.
        done[i] = Math.Min(at, deadline);
        Outcomes[i] = at > deadline
            ? new Answer(Outcome.Timeout, null, null, null, null, null)
            : answer;
        if (Outcomes[i]!.Usable && (first < 0 || at < first))
            first = at;
    }


    /// <summary>
    /// Decision time after the first usable answer. With first 100, grace 50 and pending-best grace
    /// 300: slot 0 finishing at 120 gives 150, finishing at 200 gives 200, and not finishing by 400
    /// gives 400.
    /// </summary>
    private long End()
    {
        var withGrace = first + policy.GraceMs;
        if (!rememberedBest)
            return withGrace;
        var bestDone = done[0];
        if (bestDone >= 0 && bestDone <= withGrace)
            return withGrace;
        if (bestDone >= 0 && bestDone <= first + policy.GracePendingBestMs)
            return bestDone;
        return first + policy.GracePendingBestMs;
    }

    public List<int> Answered() => Enumerable.Range(0, Outcomes.Length)
        .Where(i => Outcomes[i]?.Usable == true)
        .OrderBy(i => done[i])
        .ToList();

    public List<int> Failed() => Enumerable.Range(0, Outcomes.Length)
        .Where(i => Outcomes[i] is { Outcome: not Outcome.RateLimited, Usable: false })
        .ToList();

    private int Running() => Enumerable.Range(0, launched.Length).Count(i => launched[i] >= 0 && done[i] < 0);
    private int Next()
    {
        return Array.FindIndex(launched, t => t < 0);
    }

    public List<int> Advance(long now)
    {
        if (Decided)
            return new List<int>();
        for (var i = 0; i < launched.Length; i++)
        {
            if (launched[i] < 0 || done[i] >= 0 || now < launched[i] + policy.ChallengeTimeoutMs)
                continue;
            done[i] = launched[i] + policy.ChallengeTimeoutMs;
            Outcomes[i] = new Answer(Outcome.Timeout, null, null, null, null, null);
        }
        if (first >= 0)
        {
            if (now >= End())
                DecidedAt = End();
        }
        else if (Next() < 0 || now >= policy.RaceTimeoutMs)
        {
            if (Running() == 0)
                DecidedAt = now;
        }
        if (Decided)
        {
            for (var j = 0; j < Outcomes.Length; j++)
                if (done[j] > DecidedAt)
                    Outcomes[j] = null;
            // The winner is the lowest-indexed usable slot, not the fastest; it is -1 if none.
            Winner = Array.FindIndex(Outcomes, a => a?.Usable == true);
            return new List<int>();
        }
        var candidate = Next();
        if (candidate < 0 || Running() >= policy.RaceConcurrency ||
            last >= 0 && now < last + policy.RaceStaggerMs ||
            now >= policy.RaceTimeoutMs)
        {
            return new List<int>();
        }
        launched[candidate] = now;
        last = now;
        return [candidate];
    }

    /// <summary>
    /// Next time after now when Advance could act: a launch slot opening, a challenge timing out,
    /// the decision point or the race timeout; long.MaxValue if none.
    /// </summary>
    public long Wake(long now)
    {
        var best = long.MaxValue;
        void At(long t)
        {
            if (t >= now + 1 && t < best)
                best = t;
        }
        if (Next() >= 0 && Running() < policy.RaceConcurrency && now < policy.RaceTimeoutMs)
            At(Math.Max(last + policy.RaceStaggerMs, now + 1));
        for (var i = 0; i < launched.Length; i++)
            if (launched[i] >= 0 && done[i] < 0)
                At(launched[i] + policy.ChallengeTimeoutMs);
        At(first >= 0 ? End() : policy.RaceTimeoutMs);
        return best;
    }
}
