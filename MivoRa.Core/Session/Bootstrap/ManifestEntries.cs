namespace MivoRa.Session.Bootstrap;

/// <summary>The run-time entries a running tunnel follows: the manifest's list, and how long a tunnel may go on once that manifest has expired.</summary>
public static class ManifestEntries
{
    /// <summary>
    /// Kinds trusted only with a certificate pin. Such an entry listed without certificates is
    /// never vouched for, and StillListing never matches it.
    /// </summary>
    static readonly HashSet<string> PinnedKinds = ["xhttp", "hysteria2"];

    /// <summary>The longest a tunnel already running may stay bound to an answer's lease.</summary>
    public static readonly TimeSpan MaxLease = TimeSpan.FromHours(12) + TimeSpan.FromMinutes(5);

    /// <summary>How long a held manifest keeps keeping a tunnel alive once its own expiry has passed.</summary>
    public static readonly TimeSpan ExpiredManifestGrace = TimeSpan.FromHours(12);

    /// <summary>The answer's entries that this manifest vouches for: each equal, in canonical shape, to an entry in the manifest's lists — a pinned-key protocol only where the listing carries certificates — and only the first for each ID.</summary>
    public static ValueList<TransportEndpoint> Vouched(this BootstrapManifest manifest, IEnumerable<TransportEndpoint> answer)
    {
        // Both sides in the same canonical shape, so equality covers every field the client might use.
        var listed = manifest.Endpoints.Concat(manifest.ExtraEndpoints).Where(e => !PinnedKinds.Contains(e.Kind) || e.CertSha256.Count > 0).Select(Comparable).ToHashSet();
        // Because of the short-circuit, an unlisted entry never claims its ID, so a later listed
        // entry with the same ID can still be taken.
        var ids = new HashSet<string>();
        return [.. answer.Where(e => listed.Contains(Comparable(e)) && ids.Add(e.Id))];
    }

    /// <summary>
    /// Both sides pass through Untraced before the overrides below, so record equality compares
    /// them in one shape.
    /// </summary>
    static TransportEndpoint Comparable(TransportEndpoint e) => e.Untraced with
    {
        // Absent on one side and present-but-empty on the other are the same entry.
        ServerPublicKey = NullIfEmpty(e.ServerPublicKey), ShortId = NullIfEmpty(e.ShortId), Path = NullIfEmpty(e.Path),
        // An empty route and "direct" are the same entry.
        Route = e.Route.Length == 0 ? "direct" : e.Route,
        ObfsPassword = NullIfEmpty(e.ObfsPassword), HopPorts = NullIfEmpty(e.HopPorts), Hub = NullIfEmpty(e.Hub),
    };

    static string? NullIfEmpty(string? s) => string.IsNullOrEmpty(s) ? null : s;

    /// <summary>The list's current entry for a running tunnel's endpoint — same ID, same first certificate for a pinned-key protocol, and every other detail the same — when one is still there. Null when none is.</summary>
    public static TransportEndpoint? StillListing(this IEnumerable<TransportEndpoint> list, TransportEndpoint r)
    {
        var unpinned = Comparable(r) with { CertSha256 = [] }; // the same entry, whatever certificate the tunnel is pinned to
        // For a pinned kind only each side's first certificate is compared, case-insensitively,
        // and the rest may differ. If either side has no certificates, nothing matches.
        return list.FirstOrDefault(e => e.Id == r.Id && (Comparable(e) with { CertSha256 = [] }) == unpinned
            && (!PinnedKinds.Contains(e.Kind) || (e.CertSha256.Count > 0 && r.CertSha256.Count > 0 && e.CertSha256[0].Equals(r.CertSha256[0], StringComparison.OrdinalIgnoreCase))));
    }

    /// <summary>When a tunnel already running may stop relying on its answer: the answer's own expiry, kept no longer than MaxLease ahead of now.</summary>
    public static DateTimeOffset LeaseEnd(DateTimeOffset expiresAt, DateTimeOffset now)
    {
        // With now at 09:00 the cap is 21:05. An answer expiring at 03:00 the next day ends its
        // lease at 21:05, and one expiring at 15:00 keeps 15:00.
        var capped = now + MaxLease;
        return expiresAt < capped ? expiresAt : capped;
    }

    /// <summary>What a running tunnel follows. It ends when there is no manifest, when the manifest is past its expiry plus ExpiredManifestGrace, or when nothing is left to follow. Otherwise the entries are the answer's as the manifest vouches for them, or, failing those, the running entries the manifest still lists; the active entry fails over when it is not among them. The lease ends with the answer (at most MaxLease ahead), the manifest's hold ends with its grace.</summary>
    public static Following Follow(BootstrapManifest? manifest, DateTimeOffset now, IReadOnlyList<TransportEndpoint> running, string? active, DateTimeOffset? answerExpiresAt,
        IReadOnlyList<TransportEndpoint>? answerEndpoints)
    {
        // Null when there is no manifest. A manifest expiring at 18:00 holds until 06:00 the next
        // day, and at exactly that instant the tunnel ends.
        var endsAt = manifest?.ExpiresAt + ExpiredManifestGrace;
        if (manifest is null || (endsAt is { } e && now >= e))
            return new Following(Ends: true, [], Failover: false, LeaseEnd: null, EndsAt: endsAt);
        var listed = manifest.Endpoints.Concat(manifest.ExtraEndpoints).ToList();
        // The entries the tunnel is working to: the answer's, as far as this list vouches for them.
        var answered = answerEndpoints is null ? [] : manifest.Vouched(answerEndpoints);
        // Without those, the running entries the list still holds, at their current listing.
        if (answered.Count == 0)
            answered = manifest.Vouched(running.Select(r => listed.StillListing(r) is { } entry ? entry with { TraceCountries = r.TraceCountries } : null).OfType<TransportEndpoint>());
        if (answered.Count == 0)
            return new Following(Ends: true, answered, Failover: false, LeaseEnd: null, EndsAt: endsAt);
        // With no answer expiry there is no lease end.
        var leaseEnd = answerExpiresAt is { } a ? LeaseEnd(a, now) : (DateTimeOffset?)null;
        // An active ID missing from the running entries leaves current null, which forces
        // failover.
        var current = active is null ? null : running.FirstOrDefault(e => e.Id == active);
        // The active entry is left when it is gone, or no longer among the entries to follow.
        var failover = active is not null && (current is null || answered.StillListing(current) is null);
        return new Following(Ends: false, answered, Failover: failover, LeaseEnd: leaseEnd, EndsAt: endsAt);
    }

    /// <summary>
    /// An empty list reads as none, so callers only test for null.
    /// </summary>
    public static ValueList<string>? Resolvers(this BootstrapManifest manifest) => manifest.DnsServers.Count == 0 ? null : manifest.DnsServers;

    /// <summary>Fetches when a fetch could move the answer (no answer lease, nothing held, or the held list does not vouch for every entry of the answer), then reads what to follow from the held manifest. When that fetch fails the held list is what holds; the caller may record the error.</summary>
    public static async Task<Following> Following(this IManifestSource source, bool mayRefresh, Func<DateTimeOffset> now, IReadOnlyList<TransportEndpoint> running, string? active,
        DateTimeOffset? answerExpiresAt, IReadOnlyList<TransportEndpoint>? answerEndpoints, CancellationToken ct, Action<string>? failed = null)
    {
        var held = await source.LoadHeld(ct);
        var designated = answerEndpoints ?? [];
        // An answer holding two entries with one ID always counts as moved, because Vouched keeps
        // only the first.
        var moved = answerExpiresAt is null || held is null || held.Vouched(designated).Count != designated.Count; // the canonical shape decides membership
        if (!mayRefresh || !moved)
            return Follow(held, now(), running, active, answerExpiresAt, answerEndpoints);
        // The result is ignored. The second LoadHeld reads whatever the refresh kept.
        try { await source.Refresh(ct); }
        catch (Exception ex) when (ex is not OperationCanceledException || !ct.IsCancellationRequested)
        { // A refresh that fails just leaves what is held standing.
            failed?.Invoke($"manifest refresh: {ex.GetType().Name}: {ex.Message}");
        }
        // Refreshed is set even when the refresh threw, because it records that a fetch was tried.
        return Follow(await source.LoadHeld(ct), now(), running, active, answerExpiresAt, answerEndpoints) with { Refreshed = true };
    }

    /// <summary>The answer as the manifest vouches for it — only the entries it lists — with the manifest's resolvers; null when there is no manifest or it names no resolvers.
    /// Fetches when the local manifest does not vouch for the whole answer.</summary>
    public static async Task<TunnelConfiguration?> Vouched(this IManifestSource source, TunnelConfiguration answer, CancellationToken ct)
    {
        // The local manifest settles the question only when it vouches for every answer entry and
        // its resolvers equal the answer's. Otherwise a fetch is tried.
        var manifest = await source.Deciding(m => m.Vouched(answer.Endpoints).Count == answer.Endpoints.Count && m.Resolvers() == answer.DnsServers, ct);
        var resolvers = manifest?.Resolvers();
        if (resolvers is null)
            return null;
        // Unvouched entries are dropped, and the manifest's resolvers replace the answer's.
        return answer with { Endpoints = manifest!.Vouched(answer.Endpoints), DnsServers = resolvers };
    }

    /// <summary>The local manifest when it settles the question; otherwise the refresh result, falling back to the local manifest if the fetch fails.</summary>
    static async Task<BootstrapManifest?> Deciding(this IManifestSource source, Func<BootstrapManifest, bool> settles, CancellationToken ct)
    {
        var local = await source.LoadLocal(ct);
        if (local is not null && settles(local))
            return local;
        // A refresh that returns null yields null. The local manifest comes back only when the
        // fetch throws, a timed-out fetch included.
        try { return await source.Refresh(ct); }
        catch (Exception ex) when (ex is not OperationCanceledException || !ct.IsCancellationRequested)
        { // An unreachable bundle is expected; the held manifest stands.
            return local;
        }
    }
}

/// <summary>One turn of a supervisor's bookkeeping: whether the tunnel ends, the entries to run on, whether the active entry has to fail over, when the answer's lease and the manifest's hold end, and whether the held list was fetched again first.</summary>
public sealed record Following(bool Ends, ValueList<TransportEndpoint> Entries, bool Failover, DateTimeOffset? LeaseEnd, DateTimeOffset? EndsAt, bool Refreshed = false);
