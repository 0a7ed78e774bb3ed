/*
 * Drives the challenge race on real time, ranks verified samples, gates switching to a better
 * candidate, and tracks a sliding traffic window to judge liveness, stalls and silence. RunRace
 * feeds Race: challenge answers return through a channel stamped with elapsed time, and the loop
 * sleeps only until Race.Wake's next deadline.
 */
using System.Threading.Channels;


namespace MivoRa.Session.Vpn;


public sealed record Sample(string Id, int Index, bool Verified, double RttMs, double? GoodputKbps);

public static class TransportSelector
{
    const double Epsilon = 1e-9;

    public static async Task<Race> RunRace(
        int size,
        bool rememberedBest,
        TransportSelection policy,
        TimeProvider time,
        Func<int, CancellationToken, Task<Answer>> challenge,
        CancellationToken probes,
        CancellationToken ct)
    {
        var race = new Race(size, rememberedBest, policy);
        var start = Async.NowMs(time);

        var results = Channel.CreateUnbounded<(int, Answer, long)>();
        var jobs = CancellationTokenSource.CreateLinkedTokenSource(probes);
        // Challenges only write to the channel, so every Race call stays on this loop.
        void deliver(int index, Answer answer, long at) => results.Writer.TryWrite((index, answer, at));
        try
        {
            while (true)
            {
                await Task.Yield();

                while (results.Reader.TryRead(out var r))
                    race.Result(r.Item1, r.Item2, r.Item3);

                var now = Async.NowMs(time) - start;

                foreach (var i in race.Advance(now))
                    Async.Launch(async () => deliver(i, await challenge(i, jobs.Token), Async.NowMs(time) - start));

                if (race.Decided)
                    return race;

                // Waits for one answer, bounded by the next wake time and at least 1 ms; ct
                // reaches only this wait, while challenges get a token linked to probes.
                var (got, ready) = await Async.WithTimeout(time, Math.Max(race.Wake(now) - now, 1),
                    async c => await results.Reader.ReadAsync(c), ct);
                if (got)
                    race.Result(ready.Item1, ready.Item2, ready.Item3);
            }
        }
        finally
        {
            Async.Stop(jobs);
        }
    }

    public static List<Sample> Rank(IEnumerable<Sample> samples, long fastKbps) =>
        samples.Where(s => s.Verified).OrderBy(s => s, Measured(fastKbps)).ThenBy(s => s.Index).ToList();

    /// <summary>
    /// Tier 0 is measured fast, 1 is measured but slow, 2 is unmeasured.
    /// </summary>
    private static int Speed(Sample s, long fastKbps) => s.GoodputKbps is { } k ? (k >= fastKbps ? 0 : 1) : 2;

    /// <summary>
    /// Slow samples sort by higher goodput first through negation, the others by lower RTT: 800 and
    /// 400 kbps under a 1000 fast line cost -800 and -400.
    /// </summary>
    private static double Cost(Sample s, long fastKbps) => Speed(s, fastKbps) == 1 ? -s.GoodputKbps!.Value : s.RttMs;

    public static IComparer<Sample> Measured(long fastKbps) => Comparer<Sample>.Create((x, y) =>
    {
        var bySpeed = Speed(x, fastKbps).CompareTo(Speed(y, fastKbps));
        return bySpeed != 0 ? bySpeed : Cost(x, fastKbps).CompareTo(Cost(y, fastKbps));
    });

    /// <summary>
    /// Needs goodput on both. Slow-to-fast needs only the goodput ratio. Fast-to-fast needs the RTT
    /// ratio plus a minimum RTT gain. Slow-to-slow needs the goodput ratio plus a minimum gain.
    /// Fast-to-slow never passes. Epsilon absorbs rounding at the ratio boundaries.
    /// </summary>
    public static bool UpgradeWorth(Sample a, Sample b, TransportSelection policy)
    {
        if (a.GoodputKbps is not { } x || b.GoodputKbps is not { } y)
            return false;
        var aFast = x >= policy.FastKbps;
        var bFast = y >= policy.FastKbps;
        if (bFast && !aFast)
            return y >= policy.UpgradeGoodputRatio * x - Epsilon;
        return aFast && bFast
            ? b.RttMs <= policy.UpgradeRttRatio * a.RttMs + Epsilon && a.RttMs - b.RttMs >= policy.UpgradeRttMinGainMs
            : !aFast && !bFast && y >= policy.UpgradeGoodputRatio * x - Epsilon && y - x >= policy.UpgradeGoodputMinGainKbps;
    }
}


public sealed class Upgrades(long? lastSwitchAt, TransportSelection policy)
{
    public long? LastSwitchAt { get; private set; } = lastSwitchAt;
    public void Switched(long at) => LastSwitchAt = at;

    /// <summary>
    /// True only on a second consecutive worthwhile check of the same candidate outside the
    /// cooldown. A failed check resets the streak, which still grows during the cooldown. Callers
    /// record the switch through Switched.
    /// </summary>
    public bool Evaluate(long at, Sample current, Sample candidate)
    {
        if (!TransportSelector.UpgradeWorth(current, candidate, policy))
        {
            streakId = null;
            streak = 0;
            return false;
        }
        if (streakId == candidate.Id)
            streak++;
        else
        {
            streakId = candidate.Id;
            streak = 1;
        }
        if (LastSwitchAt is { } last && at - last < policy.UpgradeCooldownMs)
            return false;
        if (streak < 2)
            return false;
        streakId = null;
        streak = 0;
        return true;
    }

    private string? streakId;
    private int streak;
}


public sealed class TrafficWindow(TransportSelection policy)
{
    readonly LinkedList<Point> points = [];

    public void Add(long at, long rx, long rxPackets, long tx)
    {
        // Receive bytes are reduced by RxHeaderBytes per packet; Growth works on differences
        // between points.
        points.AddLast(new Point(at, rx - rxPackets * policy.RxHeaderBytes, tx));
        var window = Math.Max(policy.LivenessIntervalMs, policy.StallWindowMs);
        // Drops the oldest point only while the next one is also at or before the window boundary,
        // so the newest point at or before it stays as Growth's baseline for the longer window.
        while (points.Count > 1 && points.First!.Next!.Value.At <= at - window)
            points.RemoveFirst();
    }

    private (long Rx, long Tx)? Growth(long window)
    {
        if (points.Last is not { } newest)
            return null;
        var now = newest.Value;
        Point? then = null;
        for (var node = points.Last; node is not null; node = node.Previous)
            if (node.Value.At <= now.At - window)
            {
                then = node.Value;
                break;
            }
        // Null until some point is at least window old; receive growth is floored at 0.
        return then is not { } found ? null : (Math.Max(now.Rx - found.Rx, 0), now.Tx - found.Tx);
    }

    public bool Proved() =>
        Growth(policy.LivenessIntervalMs) is { } g && g.Rx >= policy.LivenessSkipBytes &&
        g.Tx >= policy.LivenessSkipBytes;

    public bool Stalling() =>
        Growth(policy.StallWindowMs) is { } g && g.Tx >= policy.StallTxBytes && g.Rx < policy.StallRxBytes;

    public bool Silent() => Growth(policy.StallWindowMs) is { } g && g.Tx > 0 && g.Rx == 0;

    /// <summary>
    /// After clearing, all three checks return false until a full window of new points exists.
    /// </summary>
    public void Restart() => points.Clear();

    private readonly record struct Point(long At, long Rx, long Tx);
}

public sealed record Conditions(bool Metered, bool Saver, bool Awake);

public sealed record Quiet(bool Stall, bool Silence, long At, long Route);
