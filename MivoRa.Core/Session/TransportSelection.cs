/*
 * Validates the hub-supplied transport parameters and picks which set of them to use. The required
 * numeric members are read from the wire into one immutable record, and the two wait lists pass
 * through ApiJson.Required along with their wire names. Problems checks every member against fixed
 * bounds and a few cross-member rules. Resolve uses Problems to decide whether to accept and store
 * the fresh value, fall back to the previously stored encoding, or give up and return null.
 * Candidates caps an endpoint list using MaxCandidates.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MivoRa.Session;

/// <summary>
/// The hub-prescribed connection parameters. Which protocol
/// (direct or via box), when, and with how many candidates is decided by the
/// hub; the client only executes. Carried in PROVISION and PATH.
/// Every wire value is validated at this decode boundary, and the
/// consistency problems a well-typed value can still carry stay
/// answerable, so they are reported (<see cref="Problems()"/>) and the previous
/// row is kept rather than aborting (<see cref="Resolve"/>).
/// <para>
/// Business members are required: a missing member is a
/// producing fault, not a neutral value.
/// </para>
/// </summary>
public sealed record TransportSelection
{
    /// <summary>
    /// Backing fields for the two list members, so their init accessors can route each incoming
    /// value through ApiJson.Required before it is kept.
    /// </summary>
    private readonly ValueList<long> raceRetryWaitsMs;
    private readonly ValueList<long> directRetryWaitsMs;

    public required long RaceStaggerMs { get; init; }
    public required int RaceConcurrency { get; init; }
    public required int MaxCandidates { get; init; }
    public required long ChallengeTimeoutMs { get; init; }
    public required long RaceTimeoutMs { get; init; }
    public required ValueList<long> RaceRetryWaitsMs
    {
        get => raceRetryWaitsMs;
        init => raceRetryWaitsMs = ApiJson.Required<ValueList<long>>(value, "race_retry_waits_ms");
    }
    public required long GiveUpMs { get; init; }
    public required long GraceMs { get; init; }
    public required long GracePendingBestMs { get; init; }
    public required long SessionNotReadyMs { get; init; }
    public required long LivenessIntervalMs { get; init; }
    public required long LivenessSkipBytes { get; init; }
    public required long ActiveChallengeTimeoutMs { get; init; }
    public required long StallWindowMs { get; init; }
    public required long StallTxBytes { get; init; }
    public required long StallRxBytes { get; init; }
    public required long EgressIntervalMs { get; init; }
    public required long ReconnectNoticeMs { get; init; }
    public required long StandbyIntervalUnmeteredMs { get; init; }
    public required long StandbyIntervalMeteredMs { get; init; }
    public required int BulkBytesUnmetered { get; init; }
    public required int BulkBytesMetered { get; init; }
    public required long BulkTimeLimitMs { get; init; }
    public required long SampleMaxAgeMs { get; init; }
    public required long FastKbps { get; init; }
    public required double RttAlpha { get; init; }
    public required double GoodputAlpha { get; init; }
    public required double UpgradeGoodputRatio { get; init; }
    public required double UpgradeRttRatio { get; init; }
    public required long UpgradeRttMinGainMs { get; init; }
    public required long UpgradeGoodputMinGainKbps { get; init; }
    public required long UpgradeCooldownMs { get; init; }
    public required int NetworksMax { get; init; }
    public required long NetworkTtlMs { get; init; }
    public required long Hy2HopIntervalMinMs { get; init; }
    public required long Hy2HopIntervalMaxMs { get; init; }
    public required long Hy2KeepAliveMs { get; init; }
    public required long Hy2IdleTimeoutActiveMs { get; init; }
    public required long Hy2IdleTimeoutStandbyMs { get; init; }
    public required long Hy2StreamWindowBytes { get; init; }
    public required long Hy2StreamWindowMaxBytes { get; init; }
    public required long Hy2ConnWindowBytes { get; init; }
    public required long Hy2ConnWindowMaxBytes { get; init; }
    public required int HubChallengeBudget { get; init; }
    public required long HubChallengeWindowMs { get; init; }
    public required long RecoveryRenewAfterMs { get; init; }
    public required long RecoveryRenewSpacingMs { get; init; }
    public required long RecoveryBackoffMinMs { get; init; }
    public required long RecoveryBackoffMaxMs { get; init; }
    public required ValueList<long> DirectRetryWaitsMs
    {
        get => directRetryWaitsMs;
        init => directRetryWaitsMs = ApiJson.Required<ValueList<long>>(value, "direct_retry_waits_ms");
    }
    public required int ReportMaxRows { get; init; }
    public required long ReportJitterMs { get; init; }
    /// <summary>
    /// These two members are not required, so an absent member leaves them at 0. Problems accepts 0
    /// for connect_selection_budget_ms, and StallRxHeaderBytes is only bounded through
    /// RxHeaderBytes.
    /// </summary>
    public long ConnectSelectionBudgetMs { get; init; }
    public long StallRxHeaderBytes { get; init; }

    /// <summary>The accepted header sizes, clamped at this boundary.</summary>
    [JsonIgnore]
    public long RxHeaderBytes => Math.Clamp(StallRxHeaderBytes, 0, 200);

    /// <summary>
    /// Every numeric member checked against its bounds. The empty
    /// list means the values are valid; otherwise the names of the failing
    /// members.
    /// </summary>
    public List<string> Problems()
    {
        // The local Check runs every check without stopping at the first failure, so the result
        // names all failing members in check order, not declaration order.
        var bad = new List<string>();
        void Check(string name, bool ok)
        { if (!ok) bad.Add(name); }

        Check("race_stagger_ms", InRange(RaceStaggerMs, 1, 10000));
        // A MaxCandidates-dependent failure is reported under race_concurrency. For example,
        // MaxCandidates 5 with RaceConcurrency 4 fails here even though both are individually in
        // range.
        Check("race_concurrency", InRange(RaceConcurrency, 1, 16) && RaceConcurrency >= MaxCandidates);
        Check("max_candidates", InRange(MaxCandidates, 3, 16));
        Check("challenge_timeout_ms", InRange(ChallengeTimeoutMs, 1000, 60000));
        // The race must outlast the last staggered start plus one challenge. With 4 candidates,
        // stagger 500 and challenge 5000, RaceTimeoutMs must be at least 3*500+5000 = 6500.
        Check("race_timeout_ms", InRange(RaceTimeoutMs, 1000, 300000)
            && RaceTimeoutMs >= Math.Max(MaxCandidates - 1, 0) * RaceStaggerMs + ChallengeTimeoutMs);
        // The list must be non-empty, and each wait must be between 1 and 600000 inclusive.
        Check("race_retry_waits_ms", RaceRetryWaitsMs.Count > 0
            && RaceRetryWaitsMs.All(w => InRange(w, 1, 600000)));
        // This and session_not_ready_ms form an ordering: RaceTimeoutMs <= GiveUpMs and
        // SessionNotReadyMs <= GiveUpMs.
        Check("give_up_ms", InRange(GiveUpMs, 1000, 600000) && GiveUpMs >= RaceTimeoutMs);
        Check("grace_ms", InRange(GraceMs, 0, 10000));
        Check("grace_pending_best_ms", InRange(GracePendingBestMs, 0, 30000));
        Check("session_not_ready_ms", InRange(SessionNotReadyMs, 1000, 300000) && SessionNotReadyMs <= GiveUpMs);
        Check("liveness_interval_ms", InRange(LivenessIntervalMs, 1000, 3600000));
        Check("liveness_skip_bytes", InRange(LivenessSkipBytes, 0, 1073741824));
        Check("active_challenge_timeout_ms", InRange(ActiveChallengeTimeoutMs, 1000, 60000));
        Check("stall_window_ms", InRange(StallWindowMs, 1000, 600000));
        Check("stall_tx_bytes", InRange(StallTxBytes, 1, 1073741824));
        Check("stall_rx_bytes", InRange(StallRxBytes, 0, 1073741824));
        Check("egress_interval_ms", InRange(EgressIntervalMs, 10000, 86400000));
        Check("reconnect_notice_ms", InRange(ReconnectNoticeMs, 1000, 3600000));
        Check("standby_interval_unmetered_ms", InRange(StandbyIntervalUnmeteredMs, 60000, 604800000));
        Check("standby_interval_metered_ms", InRange(StandbyIntervalMeteredMs, 60000, 604800000));
        Check("bulk_bytes_unmetered", InRange(BulkBytesUnmetered, 1, 1048576));
        // The metered bulk size may not exceed the unmetered one, so 4096 metered with 2048
        // unmetered fails.
        Check("bulk_bytes_metered", InRange(BulkBytesMetered, 1, 1048576) && BulkBytesMetered <= BulkBytesUnmetered);
        Check("bulk_time_limit_ms", InRange(BulkTimeLimitMs, 1000, 60000));
        Check("sample_max_age_ms", InRange(SampleMaxAgeMs, 60000, 2592000000));
        Check("fast_kbps", InRange(FastKbps, 1, 10000000));
        // Both smoothing factors lie in (0, 1]. The goodput upgrade ratio must be strictly above
        // 1, and the RTT ratio must be in (0, 1].
        Check("rtt_alpha", RttAlpha > 0 && RttAlpha <= 1);
        Check("goodput_alpha", GoodputAlpha > 0 && GoodputAlpha <= 1);
        Check("upgrade_goodput_ratio", UpgradeGoodputRatio > 1 && UpgradeGoodputRatio <= 100);
        Check("upgrade_rtt_ratio", UpgradeRttRatio > 0 && UpgradeRttRatio <= 1);
        Check("upgrade_rtt_min_gain_ms", InRange(UpgradeRttMinGainMs, 0, 10000));
        Check("upgrade_goodput_min_gain_kbps", InRange(UpgradeGoodputMinGainKbps, 0, 10000000));
        Check("upgrade_cooldown_ms", InRange(UpgradeCooldownMs, 0, 86400000));
        Check("networks_max", InRange(NetworksMax, 1, 1000));
        Check("network_ttl_ms", InRange(NetworkTtlMs, 3600000, 31536000000));
        Check("hub_challenge_budget", InRange(HubChallengeBudget, 1, 100000));
        Check("hub_challenge_window_ms", InRange(HubChallengeWindowMs, 60000, 86400000));
        Check("recovery_renew_after_ms", InRange(RecoveryRenewAfterMs, 1000, 600000));
        Check("recovery_renew_spacing_ms", InRange(RecoveryRenewSpacingMs, 1000, 3600000));
        Check("recovery_backoff_min_ms", InRange(RecoveryBackoffMinMs, 100, 60000));
        // Besides the range check, Zip with Skip(1) pairs each wait with its successor so the list
        // must be non-decreasing. For example, [1000, 5000, 5000] passes and [5000, 1000] fails. A
        // single-element list yields no pairs and passes.
        Check("direct_retry_waits_ms", DirectRetryWaitsMs.Count > 0
            && DirectRetryWaitsMs.All(w => InRange(w, 1000, 21600000))
            && DirectRetryWaitsMs.Zip(DirectRetryWaitsMs.Skip(1)).All(x => x.First <= x.Second));
        Check("report_max_rows", InRange(ReportMaxRows, 1, 1000));
        Check("report_jitter_ms", InRange(ReportJitterMs, 60000, 86400000));
        Check("connect_selection_budget_ms", InRange(ConnectSelectionBudgetMs, 0, 10000));
        Check("recovery_backoff_max_ms", InRange(RecoveryBackoffMaxMs, 1000, 3600000)
            && RecoveryBackoffMaxMs >= RecoveryBackoffMinMs);
        // The Hy2 durations are bounded in whole seconds after integer division, so truncation
        // counts. For example, 4999 ms gives 4 and fails, while 5999 ms gives 5 and passes. The
        // min/max comparison that follows uses the raw milliseconds.
        Check("hy2_hop_interval_min_ms", InRange(Hy2HopIntervalMinMs / 1000, 5, 3600));
        Check("hy2_hop_interval_max_ms", InRange(Hy2HopIntervalMaxMs / 1000, 5, 3600)
            && Hy2HopIntervalMaxMs >= Hy2HopIntervalMinMs);
        Check("hy2_keep_alive_ms", InRange(Hy2KeepAliveMs / 1000, 2, 60));
        // The active idle timeout must strictly exceed the keep-alive in milliseconds, so
        // keep-alive 10000 needs at least 10001. The standby timeout is only range-checked.
        Check("hy2_idle_timeout_active_ms", InRange(Hy2IdleTimeoutActiveMs / 1000, 4, 120)
            && Hy2IdleTimeoutActiveMs > Hy2KeepAliveMs);
        Check("hy2_idle_timeout_standby_ms", InRange(Hy2IdleTimeoutStandbyMs / 1000, 4, 120));
        Check("hy2_stream_window_bytes", InRange(Hy2StreamWindowBytes, 16384, 67108864));
        Check("hy2_stream_window_max_bytes", InRange(Hy2StreamWindowMaxBytes, 16384, 67108864)
            && Hy2StreamWindowMaxBytes >= Hy2StreamWindowBytes);
        Check("hy2_conn_window_bytes", InRange(Hy2ConnWindowBytes, 16384, 268435456));
        Check("hy2_conn_window_max_bytes", InRange(Hy2ConnWindowMaxBytes, 16384, 268435456)
            && Hy2ConnWindowMaxBytes >= Hy2ConnWindowBytes);
        return bad;
    }

    /// <summary>
    /// Both bounds are inclusive. Int members widen to long when passed here.
    /// </summary>
    internal static bool InRange(long v, long lo, long hi) => v >= lo && v <= hi;

    /// <summary>At most MaxCandidates candidates, in the hub's order.</summary>
    public ValueList<TransportEndpoint> Candidates(IEnumerable<TransportEndpoint> endpoints) =>
        endpoints.Take(MaxCandidates).ToValueList();

    /// <summary>
    /// Takes a valid <c>fresh</c> selection and stores it; otherwise reports
    /// its problems and falls back to the valid <c>stored</c> one, or to
    /// null when neither is usable.
    /// </summary>
    public static TransportSelection? Resolve(TransportSelection? fresh, string? stored,
        Action<string> store, Action<string> problem)
    {
        // bad is null exactly when fresh is null, which is why the null-forgiving bad! is sound
        // once fresh is known non-null.
        var bad = fresh?.Problems();
        if (fresh is not null && bad!.Count == 0)
        {
            // The accepted value is encoded and handed to store before it is returned, so a later
            // call with an invalid fresh value can fall back to it as stored.
            store(ApiJson.Encode<TransportSelection>(fresh));
            return fresh;
        }
        // This problem is reported only when a fresh value was supplied and failed. A null fresh
        // goes straight to the fallback without it.
        if (bad is not null)
            problem("transport_selection out of range: " + string.Join(", ", bad));

        TransportSelection? kept = null;
        if (stored is not null)
        {
            // A stored string that fails to decode with a JsonException is treated as absent.
            // Other exception types are not caught here and propagate to the caller.
            try { kept = ApiJson.Decode<TransportSelection>(stored); }
            catch (JsonException) { }
        }
        // The stored value is re-checked against the current bounds, so a row that was valid when
        // stored but fails today is dropped.
        if (kept is not null && kept.Problems().Count != 0)
            kept = null;
        // A valid stored value is returned without calling store again. When nothing usable
        // remains, the caller gets null after this second problem message.
        if (kept is null)
            problem("no valid transport_selection: connecting with the first endpoint only");
        return kept;
    }
}
