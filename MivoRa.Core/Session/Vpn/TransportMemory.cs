using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Text.RegularExpressions;

namespace MivoRa.Session.Vpn;

// Remembers per-network transport facts between start/stop cycles and keeps
// the counters for the diagnostics report. All state goes through one lock;
// the public boundary stays synchronous.
public sealed class TransportMemory
{
	// --- summarising rows -----------------------------------------------
	private const long MaxCount = 2000;
	private const long MaxDayFinals = 1470;
	private const long MaxDayCounts = 20000;
	private const long DayMs = 24L * 60 * 60 * 1000;
	private const long ReportDelayMs = 4L * 3600 * 1000;

	// --- limits ----------------------------------------------------------
	public const string FileName = "transport-memory.json";
	public const long PendingTagMs = 10L * 60 * 1000;
	// Attempt rows are capped and kept for seven days.
	public const int MaxAttemptRows = 512;
	public const long AttemptDays = 7;
	private const string Pending = "pending:";
	private const string Unknown = "unknown";
	private const string None = "none";
	private const string sep = "|";

	// Report-body bounds: network groups, rows per group, rows in all and the
	// encoded size. Rows that do not fit stay local for a later report.
	private const int MaxGroups = 16;
	private const int MaxGroupAttempts = 64;
	private const int MaxAttempts = 256;
	private const int MaxBodyBytes = 32768;
	private const int MaxVisits = 64;

	private static readonly JsonSerializerOptions FileJson = new(ApiJson.Options)
	{
		TypeInfoResolver = new DefaultJsonTypeInfoResolver
		{
			Modifiers = { (JsonTypeInfo info) =>
			{
				// The modifier touches only the state file's own properties; nested records keep
				// the shared API serialization rules.
				if (info.Type != typeof(MemoryFile)) return;
				// Empty collections, zero counters and nulls are left out of the file, so an idle
				// state encodes small and equal states encode to identical text, which Save
				// compares against the stored text.
				foreach (JsonPropertyInfo p in info.Properties)
					p.ShouldSerialize = (_, value) => value switch
					{
						ICollection c => c.Count > 0,
						long n => n != 0,
						_ => value is not null,
					};
			} }
		}
	};

	private sealed class MemoryFile
	{
		public required string Salt { get; init; }
		public OrderedDictionary<string, NetworkRecord> Networks { get; set; } = new();
		public OrderedDictionary<string, long> Counts { get; set; } = new();
		public OrderedDictionary<string, long> Attempts { get; set; } = new();
		public OrderedDictionary<string, Visit> Visits { get; set; } = new();
		public long Forced { get; set; }
		public long Upgrade { get; set; }
		/// <summary>
		/// ReportDueAt and Upload are not part of emptiness: Pruned clears the due time once this
		/// holds, even if an upload is still outstanding.
		/// </summary>
		public bool Empty => Counts.Count == 0 && Attempts.Count == 0 && Forced + Upgrade == 0;
		public long? ReportDueAt { get; set; }
		// The report handed out and not yet acknowledged by the server.
		public TransportReport Upload { get; set; }
	}

	// A plain endpoint id; any other id is counted as "other".
	private static readonly Regex EndpointId =
		new("^[A-Za-z0-9][A-Za-z0-9._-]{0,63}$", RegexOptions.CultureInvariant);
	// A two-letter, ISO-shaped country code.
	private static readonly Regex Country = new("^[A-Z]{2}$", RegexOptions.CultureInvariant);
	// The outcomes the per-endpoint counters accept.
	private static readonly HashSet<string> Outcomes =
		["verified", "timeout", "reset", "bad_mac", "unknown_session"];
	public static readonly IReadOnlySet<string> ApiResults = new HashSet<string>
	{ "dns", "timeout", "reset", "tls", "stall", "manifest", "policy", "server" };
	private static readonly Regex TagPattern =
		new(@"^[A-Z][A-Z0-9]\.(0|[1-9][0-9]{0,9})\.[A-Za-z0-9_-]{11}$", RegexOptions.CultureInvariant);

	// --- report boundary ------------------------------------------------
	private sealed record Step(string Key, string Visit, TransportEndpoint Endpoint,
		Observation Observation);

	public sealed record Ordered(ValueList<int> Order, bool RememberedBest);

	/// <summary>
	/// Static, so every instance in the process shares one lock together with the static Unsaved
	/// and WrittenAt maps keyed by path.
	/// </summary>
	private static readonly Lock LockObject = new();
	// The furthest connect-phase failure while connecting; `ConnectEnded`
	// records it as the final attempt when no routed endpoint passed.
	private Step failure;
	// Passed connect-phase steps by endpoint id, in memory for this process only.
	private readonly Dictionary<string, Step> passed = new();
	private bool connecting;
	/// <summary>
	/// Read under the same lock that Attempt takes when it raises the value.
	/// </summary>
	public Observation? FurthestFailure { get { lock (LockObject) return furthest; } }
	private Observation? furthest;
	// Text whose write was deferred or failed, and when each file was last
	// written, by path.
	private static readonly Dictionary<string, string> Unsaved = new();
	private static readonly Dictionary<string, long> WrittenAt = new();
	private readonly string file;
	private readonly Func<long> wallNow;
	private readonly Func<bool> diagnostics;
	private readonly Func<bool> dueNow;
	private readonly Func<string, string, bool> store;
	private readonly long writeEveryMs;

	public TransportMemory(string file, Func<long> wallNow, Func<bool> diagnostics,
		Func<bool> dueNow = null, Func<string, string, bool> store = null,
		bool ownsFinal = true, long writeEveryMs = 0)
	{
		this.file = file; this.wallNow = wallNow; this.diagnostics = diagnostics;
		this.dueNow = dueNow ?? (() => false);
		this.store = store ?? StoreAtomically;
		this.writeEveryMs = writeEveryMs;
		// Only an instance that owns the final row starts out connecting; otherwise ConnectEnded
		// returns at once and connect-phase steps are never tracked.
		connecting = ownsFinal;
	}

	// Writes any state whose write was deferred.
	public void Flush()
	{
		// Writes immediately, ignoring writeEveryMs; on a failed store the text stays in Unsaved
		// for the next attempt.
		lock (LockObject) if (Unsaved.TryGetValue(file, out string text)) Write(text, wallNow());
	}

	// Which network these are. The key is the salted hash of the
	// descriptor; `Seen` stores the reported type and carrier.
	public string Key(Access access, TransportSelection p)
	{
		// Computing the key also refreshes the network's UsedAt through Seen, so asking for a key
		// keeps the network alive against the TTL.
		string key = NetworkKey(access.Descriptor);
		Seen(key, access.Type, access.Carrier, p);
		return key;
	}

	// The exact one-way local descriptor only; no connectivity and no memory.
	public string NetworkKey(string descriptor)
		=> Locked(m => Convert.ToHexStringLower(HMACSHA256.HashData(
			Convert.FromHexString(m.Salt), Encoding.UTF8.GetBytes(descriptor))[..16]));

	// One raw network record, or null when unknown/expired. Counts are never here.
	public NetworkRecord Network(string key, TransportSelection p)
		=> Locked(m => Live(m, key, p));

	// Ranked endpoints first, then unranked ones that have not failed in
	// offered order, then failed ones by fewest consecutive failures and
	// oldest failure. The flag says whether memory supplied a ranked head.
	public Ordered Order(string key, IReadOnlyList<TransportEndpoint> endpoints,
		TransportSelection p)
	{
		OrderedDictionary<string, EndpointRecord> record =
			Network(key, p)?.Endpoints ?? new();
		// Ranking indices are positions in `endpoints`, so later filters must use the same list.
		List<int> ranked = [.. TransportSelector.Rank(Samples(record, endpoints), p.FastKbps).Select(s => s.Index)];
		static int failures(EndpointRecord e) => e?.ConsecutiveFailures ?? 0;
		// Indices not ranked, split below into never-failed and failed; every offered index
		// appears exactly once in the result.
		List<int> unranked = [.. Enumerable.Range(0, endpoints.Count)
			.Where(i => !ranked.Contains(i))];
		static bool noneFailed(EndpointRecord e) => failures(e) == 0;
		static bool someFailed(EndpointRecord e) => failures(e) != 0;
		IEnumerable<int> clean = unranked.Where(i => noneFailed(record.GetValueOrDefault(endpoints[i].Id)));
		IOrderedEnumerable<int> failed = unranked
			.Where(i => someFailed(record.GetValueOrDefault(endpoints[i].Id)))
			.OrderBy(i => failures(record.GetValueOrDefault(endpoints[i].Id)))
			.ThenBy(i => record.GetValueOrDefault(endpoints[i].Id)?.FailedAt ?? long.MinValue);
		// Failed endpoints go after the unranked ones that have not failed.
		List<int> all = [.. ranked];
		all.AddRange(clean);
		all.AddRange(failed);
		// RememberedBest is true only when memory ranked at least one endpoint, not merely when
		// failures reordered the tail.
		return new(ValueList.Create([.. all]), ranked.Count > 0);
	}

	// Remembered samples for the offered endpoints, in endpoint order.
	// One place builds them.
	public List<Sample> Samples(IReadOnlyDictionary<string, EndpointRecord> record,
		IReadOnlyList<TransportEndpoint> endpoints)
		=> endpoints.Select((e, i) =>
		{
			record.TryGetValue(e.Id, out EndpointRecord r);
			// A missing record gives the worst possible rtt (double.MaxValue) and no goodput, so
			// unknown endpoints never look fast.
			return new Sample(e.Id, i, r?.Verified ?? false, r?.RttMs ?? double.MaxValue,
				r?.GoodputKbps);
		}).ToList();

	// One answer for an endpoint under its own id: a verified answer resets
	// its failures, any other adds one. The outcome is also counted unless
	// `counting` is false; `at` dates older evidence.
	public void Record(string key, TransportEndpoint endpoint, Answer answer,
		TransportSelection p, long? at = null, bool counting = true)
	{
		// `at` stamps both the endpoint record and the network's UsedAt, so older evidence can
		// make the network look less recent than it is.
		Update(key, p, at ?? wallNow(), (r, now) =>
		{
			if (r.Endpoints.GetValueOrDefault(endpoint.Id) is not { } before)
				before = new EndpointRecord(null, null, 0, null, null, null);
			EndpointRecord e = answer.Outcome == Outcome.Verified
				? before with { VerifiedAt = now, ConsecutiveFailures = 0 }
				: before with { FailedAt = now, ConsecutiveFailures = before.ConsecutiveFailures + 1 };
			// Only the egress country, only when it is ISO-shaped: it goes into
			// a report, so nothing else (no IP, no URL) round-trips through here.
			string country = answer.AccessCountry;
			return r.WithEndpoint(endpoint.Id, e) with
			{
				AccessCountry = country is not null && Country.IsMatch(country) ? country : r.AccessCountry,
			};
		});
		// Counting happens outside the Update lock and is skipped when `key` is null only if
		// Update also skipped; Count ignores the key entirely.
		if (counting) Count(endpoint, Hvp1.Wire(answer.Outcome), p);
	}

	// A real connection SAMPLE for one endpoint on one network:
	// EWMA-update the remembered rtt and goodput, stamp the sample time.
	// `rtt` and `goodput` are null when the sample carried none, so an
	// evidence-less observation keeps the old values.
	public void Sample(string key, string endpointId, long? rttMs, long? goodputKbps,
		TransportSelection p)
		=> Update(key, p, wallNow(), (r, now) =>
		{
			if (r.Endpoints.GetValueOrDefault(endpointId) is not { } before)
				before = new EndpointRecord(null, null, 0, null, null, null);
			EndpointRecord e = before with
			{
				RttMs = Ewma(before.RttMs, rttMs, p.RttAlpha),
				GoodputKbps = Ewma(before.GoodputKbps, goodputKbps, p.GoodputAlpha),
				SampledAt = now,
			};
			return r.WithEndpoint(endpointId, e);
		});

	// Which endpoints this network still has to measure; `Measured` takes
	// one off. Null key → no-op.
	public void Measuring(string key, IEnumerable<string> ids, TransportSelection p)
		=> Update(key, p, wallNow(), (r, _)
			=> r with { Unmeasured = ValueList.ToValueList([.. ids]) });
	public void Measured(string key, string id, TransportSelection p)
		=> Update(key, p, wallNow(), (r, _) =>
		{
			List<string> rest = [.. r.Unmeasured];
			// Removes only the first occurrence; an id not in the list leaves it unchanged.
			rest.Remove(id);
			return r with { Unmeasured = ValueList.ToValueList([.. rest]) };
		});

	// A transport switch: an upgrade stamps the network's last discretionary
	// switch; with diagnostics on, it is counted as upgrade or forced.
	// Null key → still counted, no memory update.
	public void Switched(string key, bool upgrade, TransportSelection p)
	{
		// Runs even with diagnostics off, since the memory itself is not diagnostics.
		if (upgrade) Update(key, p, wallNow(), (r, now) => r with { LastDiscretionarySwitchAt = now });
		if (!diagnostics()) return;
		Locked(m =>
		{
			if (upgrade) m.Upgrade++; else m.Forced++;
			WithDue(m);
			return 0;
		});
	}

	// Whether diagnostics are on; takes no lock.
	public bool DiagnosticsOn => diagnostics();

	// Stores the network's type and carrier as last reported.
	public void Seen(string key, string type, string carrier, TransportSelection p)
		=> Update(key, p, wallNow(), (r, _) => r with { Type = type, Carrier = carrier });

	// Tags a visit and settles its pending rows. Null `visit` = the key is
	// the visit. At most 64 visits are kept, newest first.
	public void Tagged(string key, string tag, TransportSelection p,
		string visit = null, bool remembers = true)
		=> Settle(key, visit ?? key, tag, p, remembers);

	// Settles a visit without a new tag: the remembered tag, or unknown.
	public void Untagged(string key, TransportSelection p, string visit = null,
		bool remembers = true) => Settle(key, visit ?? key, null, p, remembers);

	public void EndVisit(string visit) => Locked(m =>
	{
		// Closes one visit: it keeps its tag (or unknown), and its pending
		// rows take that tag now.
		Visit previous = m.Visits.GetValueOrDefault(visit);
		// A visit never seen before starts now with the unknown tag; either way it is stored
		// inactive.
		WithVisit(m, visit, new Visit(previous?.Since ?? wallNow(),
			previous?.Tag ?? Unknown, false));
		Retag(m, Pending + visit, previous?.Tag ?? Unknown);
		return 0;
	});

	// Teardown: every visit is closed and keeps its tag or becomes unknown,
	// and its pending rows are retagged now instead of waiting out the
	// pending window.
	public void EndVisits() => Locked(m =>
	{
		foreach (string id in m.Visits.Keys.ToList())
		{
			Visit v = m.Visits[id] with { Active = false };
			// Active is cleared before the tag default so both changes land in one record.
			m.Visits[id] = v with { Tag = v.Tag ?? Unknown };
		}
		// Snapshot first, since Retag replaces m.Attempts but the visit list must not change while
		// iterating.
		foreach (var (id, v) in m.Visits.ToList())
			Retag(m, Pending + id, v.Tag);
		return 0;
	});

	// ---- settlement ---------------------------------------------------
	// One boundary for a visit's SETTLEMENT: tag the visit, remember the
	// tag when the rules say so, roll its still-pending rows up, and
	// refresh the network. `tag` null = keep the remembered tag or unknown;
	// `remembers` suspends the remembering for this tagging only.
	private void Settle(string key, string visit, string tag, TransportSelection p,
		bool remembers) => Locked(m =>
	{
		long now = wallNow();
		NetworkRecord live = Live(m, key, p);
		// A remembered tag is reused only when the network is not cellular or
		// has a valid carrier. An explicit tag always lands.
		string remembered = live is not null && remembers
			&& (live.Type != "cellular" || CarrierOf(live.Carrier).Length > 0) ? live.Tag : null;
		string visitTag = tag ?? remembered ?? Unknown;
		Visit previous = m.Visits.GetValueOrDefault(visit);
		// The window is measured from THIS visit's own first tag: rows
		// settled within it take the tag, later ones become unknown.
		bool inWindow = previous is null || now - previous.Since < PendingTagMs;
		live ??= new(now, null, null, null, null, null, null, null, null);
		if (tag is not null && remembers)
			live = live with { Tag = tag, TagAt = now };
		// Settling always refreshes UsedAt, creating the network record if none is live.
		Put(m, key, live with { UsedAt = now }, p, now);
		WithVisit(m, visit, new Visit(previous?.Since ?? now, visitTag, true));
		// The visit keeps its tag even when its pending rows are retagged unknown.
		Retag(m, Pending + visit, inWindow ? visitTag : Unknown);
		return 0;
	});

	// ---- transport reports ---------------------------------------------
	// One transport attempt. A failed connect-phase attempt while connecting
	// raises the furthest failure; with diagnostics on and a supported kind,
	// the attempt is counted under its day, visit tag and network.
	public void Attempt(string key, Phase phase, TransportEndpoint endpoint,
		Observation o, long durationMs, TransportSelection p, long? at = null,
		string visit = null)
	{
		// Tracked before the diagnostics check, so FurthestFailure works with diagnostics off;
		// `>=` lets a later failure of equal rank replace an earlier one.
		if (phase == Phase.Connect && Observations.Result(o) != "ok") lock (LockObject)
			if (connecting && (furthest is null || Observations.Rank(o) >= Observations.Rank(furthest.Value)))
				furthest = o;
		// Rows need a network key; a null key only ever feeds FurthestFailure.
		if (key is null || !TransportKinds.Supported.Contains(endpoint.Kind) || !diagnostics())
			return;
		// Null visit = the key is the visit.
		string v = visit ?? key;
		long when = at ?? wallNow();
		Locked(m =>
		{
			// Connection progress is in-memory: the furthest failure and the
			// passed steps only drive `ConnectEnded` in this process.
			if (phase == Phase.Connect && connecting)
			{
				var s = new Step(key, v, endpoint, o);
				if (Observations.Result(o) != "ok")
				{
					if (failure is null || Observations.Rank(o) >= Observations.Rank(failure.Observation))
						failure = s;
				}
				else if (o == Observation.EgressOk) passed[endpoint.Id] = s;
			}
			// The row goes into the day of the attempt's own stamp.
			Counted(m, key, v, [Observations.Wire(phase), endpoint.Kind,
				TransportMemory.EndpointId.IsMatch(endpoint.Id) ? endpoint.Id : "other",
				Observations.Stage(o), Observations.Result(o)], durationMs, p, when);
			return 0;
		});
	}

	// One API call's result, counted as a final row with no kind or
	// endpoint. Results outside `ApiResults` are not counted.
	public void ApiEnded(string key, string visit, string result,
		long durationMs, TransportSelection p)
	{
		if (!ApiResults.Contains(result) || !diagnostics()) return;
		Locked(m =>
		{
			// Null visit = the key is the visit, as in Attempt.
			Counted(m, key, visit ?? key, [Observations.Wire(Phase.Final), None, None, "api", result],
				durationMs, p, wallNow());
			return 0;
		});
	}

	// Keys: day|tag|type|carrier|phase|kind|endpoint_id|stage|result|duration.
	// A visit without a tag yet gives `pending:<visit>`; the carrier is kept
	// for cellular networks only.
	private void Counted(MemoryFile m, string key, string v, string[] what,
		long durationMs, TransportSelection p, long at)
	{
		NetworkRecord live = Live(m, key, p);
		Visit previous = m.Visits.GetValueOrDefault(v);
		// An unseen visit is created active with no tag, so its rows stay pending until it is
		// tagged or the window ends.
		if (previous is null) WithVisit(m, v, new Visit(at, null, true));
		// Pruning here keeps old days from holding row slots needed by new ones.
		Pruned(m);
		// No remembered network: type "other" and no carrier.
		string type = live?.Type ?? "other";
		string carrier = type == "cellular" ? CarrierOf(live?.Carrier) : "";
		// The tag comes from the visit as it was before this call, so a first row is always
		// pending.
		List<string> bits = [Day(at), previous?.Tag ?? Pending + v, type, carrier, .. what, Duration(durationMs)];
		string cell = string.Join(sep, bits);
		OrderedDictionary<string, long> bucket = m.Attempts;
		if (bucket.TryGetValue(cell, out long n))
			bucket[cell] = Math.Min(n + 1, MaxCount);
		else if (bucket.Count < MaxAttemptRows)
			bucket[cell] = 1;
		else if (IsFinal(cell))
		{
			// A final row is kept over others: make room by evicting the
			// smallest non-final row, never by dropping the final.
			var victim = bucket.Where(a => !IsFinal(a.Key))
				.Select(a => (KeyValuePair<string, long>?)a)
				.Aggregate((KeyValuePair<string, long>?)null, (min, a)
					=> min is null || a.Value.Value < min.Value.Value ? a : min);
			// The table is full of final rows only; the new final is dropped.
			if (victim is null) return;
			bucket.Remove(victim.Value.Key);
			bucket[cell] = 1;
		}
		else return;
		// Reached only when a row was added or incremented.
		WithDue(m);
	}

	// Ends the connection once: the routed endpoint's passed step, or else
	// the furthest failure, is recorded as the final attempt.
	public void ConnectEnded(TransportEndpoint routed, long durationMs,
		TransportSelection p)
	{
		Step step;
		lock (LockObject)
		{
			if (!connecting) return;
			connecting = false;
			// A routed endpoint with no passed step records nothing, even if a failure was seen.
			step = routed is not null ? passed.GetValueOrDefault(routed.Id) : failure;
		}
		// Attempt runs outside the lock and re-acquires it; `connecting` is already false, so the
		// final row does not touch furthest or failure.
		if (step is not null) Attempt(step.Key, Phase.Final, step.Endpoint,
			step.Observation, durationMs, p, visit: step.Visit);
	}

	// Hands out one bounded report per upload, or null when diagnostics are
	// off, nothing is due or there is nothing to report. A report not yet
	// acknowledged is handed out again unchanged. A report is due once its
	// time has come, when `dueNow` says so, or when a final row failed.
	public TransportReport DueReport(TransportSelection p)
	{
		if (!diagnostics()) return null;
		lock (LockObject)
		{
			var (stored, next) = Read();
			long now = wallNow();
			Pruned(next);
			Settled(next, now);
			// Pruning and settling still apply before a retry, but the retried report is returned
			// as stored.
			if (next.Upload is { } retry)
			{
				// Resend the same batch until the server acknowledges it.
				Save(stored, next);
				return retry;
			}
			if ((next.ReportDueAt is not { } due || now < due) && !dueNow()
				&& !next.Attempts.Keys.Any(GaveUp)) { Save(stored, next); return null; }
			string batch = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
			// Counter rows carry a three-part key: endpoint id, kind, outcome.
			List<TransportReport.Row> rows = next.Counts.OrderByDescending(c => c.Value).Take(p.ReportMaxRows)
				.Select(c => { string[] key = c.Key.Split(sep);
					return new TransportReport.Row(key[0], key[1], key[2], Math.Min(c.Value, MaxCount)); }).ToList();
			// Groups by day|tag|type|carrier. Final rows fill first; pending
			// tags and non-cellular rows with a carrier are left out, and
			// each day has a quota of finals and of all counts.
			OrderedDictionary<string, List<TransportReport.Attempt>> groups = new();
			var dayQuota = new Dictionary<string, long[]>();
			int rowCount = 0;
			foreach (var attempt in next.Attempts.OrderByDescending(a => IsFinal(a.Key))
				.ThenByDescending(a => a.Value))
			{
				string[] key = attempt.Key.Split(sep);
				string group = string.Join(sep, key[..4]);
				bool noQuota = groups.TryGetValue(group, out var existing)
					? existing.Count >= MaxGroupAttempts : groups.Count >= MaxGroups;
				if (key[1].StartsWith(Pending, StringComparison.Ordinal)
					|| (key[2] != "cellular" && key[3].Length > 0) || noQuota) continue;
				bool final = IsFinal(attempt.Key);
				if (!dayQuota.TryGetValue(key[0], out long[] day)) dayQuota[key[0]] = day = [MaxDayFinals, MaxDayCounts];
				long count = Math.Min(Math.Min(Math.Clamp(attempt.Value, 1, MaxCount),
					day[1]), final ? day[0] : long.MaxValue);
				if (count == 0) continue;
				if (final) day[0] -= count;
				day[1] -= count;
				(groups.TryGetValue(group, out existing) ? existing
					: groups[group] = new List<TransportReport.Attempt>())
					.Add(new(key[4], key[5], key[6], key[7], key[8], key[9], count));
				// The cap counts emitted rows across all groups, at most MaxAttempts (256).
				if (++rowCount == MaxAttempts) break;
			}
			var switches = new TransportReport.SwitchCounts(Math.Min(next.Forced, MaxCount), Math.Min(next.Upgrade, MaxCount));
			TransportReport Report()
			{
				ValueList<TransportReport.NetworkGroup> networks = ValueList.ToValueList(
					groups.Where(g => g.Value.Count > 0).OrderByDescending(g => g.Value.Sum(c => c.Count))
					.Select(g => { string[] key = g.Key.Split(sep);
						return new TransportReport.NetworkGroup(key[0], key[1], key[2], key[3],
							ValueList.ToValueList([.. g.Value])); }));
				return new(ValueList.ToValueList(rows), switches,
					networks.Count == 0 ? null : networks, batch);
			}
			// Drop the smallest non-final group rows first, then counter
			// rows, until the encoded body fits.
			while (Encoding.UTF8.GetByteCount(ApiJson.Encode(Report())) > MaxBodyBytes)
			{
				var group = groups.Values.Where(g => g.Count > 0)
					.OrderBy(g => g[^1].Phase == Observations.Wire(Phase.Final))
					.ThenBy(g => g[^1].Count).FirstOrDefault();
				if (group is not null) group.RemoveAt(group.Count - 1);
				else rows.RemoveAt(rows.Count - 1);
			}
			var report = Report();
			// Nothing worth sending: no upload is stored, and the due time stays.
			if (report.Rows.Count == 0 && report.Networks is null
				&& switches.Forced + switches.Upgrade == 0) report = null;
			if (report is null) return null;
			// The report is stored before it is handed out; a send failure
			// keeps it for the retry.
			next.Upload = report;
			// Forced write so the stored upload exists before the caller can send it; Reported
			// matches on its batch id.
			if (Save(stored, next, true)) return report;
			// A failed save sends nothing; the state waits unsaved.
			next.Upload = null;
			// Unsaved holds the state without the upload, so the rows stay counted for a later
			// report.
			Unsaved[file] = Encode(next);
			return null;
		}
	}

	// The server accepted `sent`: subtract exactly what it carried, and only
	// if it is the stored upload.
	public void Reported(TransportReport sent)
	{
		Locked(m =>
		{
			// A stale or unknown batch changes nothing, so a duplicate acknowledgement cannot
			// subtract twice.
			if (m.Upload?.Batch != sent.Batch) return 0;
			foreach (var c in sent.Rows) Subtract(m.Counts,
				$"{c.EndpointId}|{c.Kind}|{c.Outcome}", c.Count);
			foreach (var group in sent.Networks ?? ValueList.Create<TransportReport.NetworkGroup>([]))
				foreach (var row in group.Attempts)
					Subtract(m.Attempts, string.Join(sep, [group.Day, group.Tag, group.Type, group.Carrier,
						row.Phase, row.Kind, row.EndpointId, row.Stage, row.Result, row.Duration]), row.Count);
			m.ReportDueAt = null;
			m.Upload = null;
			// Switches counted after the report stay for the next one.
			m.Forced = Math.Max(m.Forced - sent.Switches.Forced, 0);
			m.Upgrade = Math.Max(m.Upgrade - sent.Switches.Upgrade, 0);
			// Whatever stays after the subtraction gets a fresh due time rather than keeping the
			// old one.
			if (!m.Empty) WithDue(m);
			return 0;
		});
	}

	// Counts one outcome per endpoint id, kind and outcome. Unknown outcomes
	// and unsupported kinds are not counted.
	private void Count(TransportEndpoint endpoint, string outcome, TransportSelection p)
	{
		if (!Outcomes.Contains(outcome) || !TransportKinds.Supported.Contains(endpoint.Kind)
			|| !diagnostics())
			return;
		// An id the pattern rejects is counted as "other".
		string id = TransportMemory.EndpointId.IsMatch(endpoint.Id) ? endpoint.Id : "other";
		string key = $"{id}|{endpoint.Kind}|{outcome}";
		Locked(m =>
		{
			// Unlike attempt rows, these counters are neither capped nor limited in number; the
			// report caps them at MaxCount.
			m.Counts[key] = m.Counts.GetValueOrDefault(key) + 1;
			WithDue(m);
			return 0;
		});
	}

	// Schedules the next report four hours out plus up to an hour of
	// jitter, unless one is scheduled already.
	private void WithDue(MemoryFile m)
	{
		// An existing due time is kept so new activity cannot keep postponing the report.
		if (m.ReportDueAt is not null) return;
		m.ReportDueAt = wallNow() + ReportDelayMs
			+ RandomNumberGenerator.GetInt32(60) * 60_000L;
	}

	// Drops attempt rows older than seven days; with nothing left to report
	// the due time is cleared.
	private void Pruned(MemoryFile m)
	{
		string oldest = Day(wallNow() - AttemptDays * DayMs);
		// Day stamps are yyyy-MM-dd, so ordinal comparison orders them by date.
		foreach (var k in m.Attempts.Keys.Where(k => string.CompareOrdinal(
			k[..k.IndexOf('|')], oldest) < 0).ToList()) m.Attempts.Remove(k);
		if (m.Empty) m.ReportDueAt = null;
	}

	// Pending rows whose visit is gone, closed or past the pending window
	// become unknown.
	private static void Settled(MemoryFile m, long now)
	{
		foreach (string tag in m.Attempts.Keys.Select(k => k.Split(sep)[1])
			.Where(t => t.StartsWith(Pending, StringComparison.Ordinal)).Distinct().ToList())
			if (m.Visits.GetValueOrDefault(tag[Pending.Length..]) is not { Active: true } v
				|| now - v.Since >= PendingTagMs)
				Retag(m, tag, Unknown);
	}

	private static void WithVisit(MemoryFile m, string id, Visit visit)
	{
		OrderedDictionary<string, Visit> visits = new(m.Visits) { [id] = visit };
		// Keeps the MaxVisits (64) newest by Since; an older visit that is added can be dropped at
		// once.
		m.Visits = new(visits.OrderByDescending(v => v.Value.Since).Take(MaxVisits));
	}

	// Moves the rows of one tag to another; a row that then collides with
	// an existing one is summed into it and capped.
	private static void Retag(MemoryFile m, string old, string tag)
	{
		OrderedDictionary<string, long> retagged = [];
		foreach (var (key, count) in m.Attempts)
		{
			string[] b = key.Split(sep);
			var c = b[1] == old ? string.Join(sep, [b[0], tag, .. b[2..]]) : key;
			// Collisions after retagging merge and saturate at MaxCount.
			retagged[c] = Math.Min(retagged.GetValueOrDefault(c) + count, MaxCount);
		}
		m.Attempts = retagged;
	}

	// Keeps the other live networks, newest first within the cap, and
	// appends this one.
	private static void Put(MemoryFile m, string key, NetworkRecord record,
		TransportSelection p, long now)
	{
		IEnumerable<KeyValuePair<string, NetworkRecord>> kept = [.. m.Networks
			.Where(n => n.Key != key && now - n.Value.UsedAt < p.NetworkTtlMs)
			.OrderByDescending(n => n.Value.UsedAt).Take(p.NetworksMax - 1)];
		m.Networks = new(kept) { [key] = record };
	}

	private NetworkRecord Live(MemoryFile m, string key, TransportSelection p)
		=> key is not null && m.Networks.TryGetValue(key, out NetworkRecord r)
			&& wallNow() - r.UsedAt < p.NetworkTtlMs ? r : null;

	private void Update(string key, TransportSelection p, long now,
		Func<NetworkRecord, long, NetworkRecord> change)
	{
		// A null key is a no-op, which gives Measuring, Seen and similar calls their null
		// behaviour.
		if (key is null) return;
		Locked(m =>
		{
			NetworkRecord live = Live(m, key, p) ?? new(now, null, null, null, null, null, null, null, null);
			Put(m, key, change(live, now) with { UsedAt = now }, p, now);
			return 0;
		});
	}

	// Loads the state, runs `block` and saves, all under the one lock.
	private T Locked<T>(Func<MemoryFile, T> block)
	{
		lock (LockObject)
		{
			// Every call reloads from the file or unsaved text, so several instances on one path
			// see each other's writes.
			var (stored, next) = Read();
			T value = block(next);
			Save(stored, next);
			return value;
		}
	}

	// The text as stored (null when missing or unreadable) and the state to
	// work on: the unsaved state if there is one, else the file, else a
	// fresh salt.
	private (string Stored, MemoryFile Next) Read()
	{
		MemoryFile decoded = null;
		try
		{
			if (File.Exists(file)) decoded = Decode(File.ReadAllText(file));
		}
		// A malformed or unreadable file is treated as missing.
		catch (Exception e) when (e is IOException or UnauthorizedAccessException
			or JsonException or FormatException or ArgumentException) { }
		// A file with a counter outcome the grammar rejects is dropped whole.
		if (decoded is not null && !decoded.Counts.Keys.All(k => Outcomes.Contains(k[(k.LastIndexOf('|') + 1)..])))
			decoded = null;
		// Re-encoded, so Save compares against the canonical form rather than the raw file text.
		string stored = decoded is null ? null : Encode(decoded);
		MemoryFile next = Unsaved.TryGetValue(file, out string unsaved)
			? Decode(unsaved)
			: decoded ?? new() { Salt = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32)) };
		return (stored, next);
	}

	// Writes `next` unless it equals what is stored. Routine writes closer
	// than `writeEveryMs` to the last one are deferred; `now` forces the
	// write. Returns whether the state was written or deferred.
	private bool Save(string stored, MemoryFile next, bool now = false)
	{
		string text = Encode(next);
		// Nothing changed: any pending unsaved text is dropped too, since the stored file already
		// matches.
		if (text == stored) { Unsaved.Remove(file); return true; }
		long at = wallNow();
		// `at >= last` means a clock that moved backwards forces a write instead of deferring.
		if (!now && WrittenAt.TryGetValue(file, out long last) && at >= last
			&& at - last < writeEveryMs)
		{ Unsaved[file] = text; return true; }
		return Write(text, at);
	}

	private bool Write(string text, long at)
	{
		bool ok = store(file, text);
		if (ok) { Unsaved.Remove(file); WrittenAt[file] = at; return ok; }
		Unsaved[file] = text;
		return ok;
	}

	private static string Encode(MemoryFile m) => JsonSerializer.Serialize(m, FileJson);

	private static MemoryFile Decode(string text)
		=> JsonSerializer.Deserialize<MemoryFile>(text, FileJson)
			?? throw new JsonException("null");

	// Service erase: the file and anything unsaved must not be able to
	// restore the old salt/state after the command returns.
	public static void Erase(string dir)
	{
		lock (LockObject)
		{
			string path = Path.Combine(dir, FileName);
			Unsaved.Remove(path); WrittenAt.Remove(path);
			// The temp file is removed too, so a half-finished write cannot leave the old state
			// behind.
			File.Delete(path); File.Delete(path + ".tmp");
		}
	}

	private static bool StoreAtomically(string path, string text)
	{
		string temp = path + ".tmp";
		// Writing to a temp file then replacing the target means a failed write never leaves a
		// truncated file in place.
		try { File.WriteAllText(temp, text); File.Move(temp, path, true); return true; }
		catch (Exception e) when (e is IOException or UnauthorizedAccessException)
		{ try { File.Delete(temp); } catch (IOException) { } return false; }
	}

	public static bool ValidTag(string s) => TagPattern.IsMatch(s);

	// A stored carrier is validated on use, so a wrong-shape value degrades
	// to "no carrier" and never throws: five or six digits, else "".
	private static readonly Regex CarrierPattern = new("^[0-9]{5,6}$", RegexOptions.CultureInvariant);
	public static string CarrierOf(string @operator) => @operator is not null && CarrierPattern.IsMatch(@operator)
		? @operator : "";

	// The bucketed time-to-connect: under 1, 3, 10 and 30 seconds, then more.
	public static string Duration(long ms)
		=> ms < 10_000 ? ms < 1_000 ? "1s" : ms < 3_000 ? "3s" : "10s"
			: ms < 30_000 ? "30s" : "more";

	// A UTC day stamp from epoch milliseconds, floored so a pre-epoch
	// stamp lands in the right day.
	private static readonly DateOnly Epoch = new(1970, 1, 1);
	private static string Day(long ms)
		=> Epoch.AddDays((int)Math.Floor(ms / (double)DayMs)).ToString("yyyy-MM-dd");

	private static bool IsFinal(string row) => row.Split(sep)[4] == Observations.Wire(Phase.Final);

	// A final row that is not an egress success: it makes a report due at once.
	private static bool GaveUp(string row)
	{
		string[] k = row.Split(sep);
		// Fields 7 and 8 are stage and result.
		return k[4] == Observations.Wire(Phase.Final) && !(k[7] == "egress" && k[8] == "ok");
	}
	// The local-network descriptor: gateways and DNS servers, each sorted
	// ordinally so the same network always gives the same key.
	public static string Local(IEnumerable<string> gateways,
		IEnumerable<string> dnsServers) => "wifi|" + string.Join(",", gateways.Order(StringComparer.Ordinal))
		+ "|" + string.Join(",", dnsServers.Order(StringComparer.Ordinal));
	public static string Cellular(string @operator) => "cell|" + @operator;
	internal static double? Ewma(double? old, long? next, double alpha)
		=> next is not { } n ? old : old is not { } o ? n : alpha * n + (1 - alpha) * o;
	// Subtracts `n` from one key, deleting it at or below zero.
	internal static void Subtract(OrderedDictionary<string, long> map, string key, long n)
	{
		if (!map.TryGetValue(key, out long held)) return;
		// Over-subtraction deletes the key rather than going negative.
		if (held - n > 0) map[key] = held - n;
		else map.Remove(key);
	}
}
