using System.Text.Json;

namespace MivoRa.Session;

/// <summary>
/// Every cadence the connection runs on that the server can change.
/// The server returns them with its config. The `Shipped` values apply
/// only when nothing valid has arrived or been stored.
/// </summary>
/// <param name="RenewAtRemainingPercent">How much of the lease remains
///   when renewal starts, as a percentage in 10..=90.</param>
/// <param name="RenewTimeoutMs">Cap on one lease renewal request.</param>
/// <param name="EchoTimeoutMs">Cap on one dataplane liveness echo; never
///   above the give-up time when one is set.</param>
/// <param name="LookupTimeoutMs">Cap on the STUN server-reflexive lookup
///   per exchange.</param>
/// <param name="ApiAttemptTimeoutMs">Cap on one attempt against each
///   control-plane input.</param>
/// <param name="ApiStaggerMs">Wait before starting the next control-plane
///   input while an earlier one has not answered - Happy Eyeballs: a
///   healthy first answer costs nothing; a dead one costs one stagger,
///   not one full attempt timeout.</param>
public sealed record TunnelSettings
{
    public required long RenewBackoffMinMs { get; init; }
    public required long RenewBackoffMaxMs { get; init; }
    public required long LeaseGraceMs { get; init; }
    public required int RenewAtRemainingPercent { get; init; }
    public required long RenewTimeoutMs { get; init; }
    public required long EchoTimeoutMs { get; init; }
    public required long LookupTimeoutMs { get; init; }
    public required long ApiAttemptTimeoutMs { get; init; }
    public required long ApiStaggerMs { get; init; }

    /// <summary>
    /// The endpoint the client times its small fetch against.
    /// </summary>
    public string? TraceUrl { get; init; }

    /// <summary>The names of the fields out of range, in declaration
    /// order; empty when the settings may be used.</summary>
    public List<string> Problems(long? giveUpMs)
    {
        // Both bounds are inclusive: 100 and 60000 pass for the backoff minimum.
        static bool In(long v, long lo, long hi) => v >= lo && v <= hi;

        var bad = new List<string>();

        void Check(string name, bool ok)
        {
            if (!ok) bad.Add(name);
        }

        Check("renew_backoff_min_ms", In(RenewBackoffMinMs, 100, 60_000));
        // The max must also be at least the min, so a valid max below a valid min reports only
        // this field.
        Check("renew_backoff_max_ms", In(RenewBackoffMaxMs, 1000, 3_600_000) && RenewBackoffMaxMs >= RenewBackoffMinMs);
        Check("lease_grace_ms", In(LeaseGraceMs, 60_000, 3_600_000));
        Check("renew_at_remaining_percent", In(RenewAtRemainingPercent, 10, 90));
        Check("renew_timeout_ms", In(RenewTimeoutMs, 1000, 60_000));
        // The upper bound applies only when a give-up time is set; with null giveUpMs only the
        // 1000..60000 range counts.
        Check("echo_timeout_ms", In(EchoTimeoutMs, 1000, 60_000) && (giveUpMs is null || EchoTimeoutMs <= giveUpMs));
        Check("lookup_timeout_ms", In(LookupTimeoutMs, 1000, 60_000));
        Check("api_attempt_timeout_ms", In(ApiAttemptTimeoutMs, 1000, 60_000));
        Check("api_stagger_ms", In(ApiStaggerMs, 100, 10_000));
        return bad;
    }

    /// <summary>What a connection runs on. Fresh settings that pass
    /// `Problems` are stored and used; otherwise the stored copy, if it
    /// decodes and passes; otherwise `Shipped`. Each fallback is reported
    /// through `problem`.</summary>
    public static TunnelSettings Resolve(
        TunnelSettings? fresh, string? stored, long? giveUpMs, Action<string> store, Action<string> problem)
    {
        // Null when fresh is null, so a missing fresh value reports nothing here and goes straight
        // to the stored copy.
        var freshProblems = fresh?.Problems(giveUpMs);
        if (fresh is not null && freshProblems!.Count == 0)
        {
            // Only settings that passed are written back, so the stored copy is always one that
            // passed when it was stored.
            store(ApiJson.Encode(fresh));
            return fresh;
        }

        if (freshProblems is not null)
        {
            problem("tunnel out of range: " + string.Join(", ", freshProblems));
        }

        TunnelSettings? s = null;
        if (stored is not null)
        {
            try
            {
                s = ApiJson.Decode<TunnelSettings>(stored);
            }
            catch (JsonException)
            {
                // A torn or foreign cache counts as no cache.
            }
        }

        // A stored copy is checked again against the current giveUpMs, since it may have passed
        // under a different one.
        if (s is not null && s.Problems(giveUpMs).Count != 0)
        {
            s = null;
        }

        if (s is null)
        {
            // Reported only when Shipped is used; a fresh failure that falls back to a good stored
            // copy reports just the range problem.
            problem("no valid tunnel settings: connecting with the shipped timings");
        }

        return s ?? Shipped;
    }

    /// <summary>The shipped defaults: used when nothing valid has arrived
    /// or been stored.</summary>
    public static readonly TunnelSettings Shipped = new()
    {
        RenewBackoffMinMs = 1_000,
        RenewBackoffMaxMs = 60_000,
        LeaseGraceMs = 600_000,
        RenewAtRemainingPercent = 33,
        RenewTimeoutMs = 10_000,
        EchoTimeoutMs = 10_000,
        LookupTimeoutMs = 5_000,
        ApiAttemptTimeoutMs = 10_000,
        ApiStaggerMs = 1_000,
    };
}
