/*
 * Turns a decoded connection trace into a Proof, keeps a map from endpoint id to trace countries,
 * ranks networks by validation and recency, and defines the records kept per network and endpoint.
 * Only a Passed proof carries a Verified exit, and Proven is how callers read it. TraceCountries
 * swaps its whole map rather than editing it, so a reader sees either the old map or the new one.
 * NetworkRanking guards its ordered map with a single lock.
 */
using System.Collections.Generic;
using System.Linq;

namespace MivoRa.Session.Vpn;

public abstract record Proof
{
    /// <summary>Verified.ExitIp may be consumed: the path proved its exit is ours.</summary>
    public sealed record Passed(Verified Verified) : Proof;
    public sealed record ForeignExit : Proof;
    public sealed record Failed : Proof;
    public sealed record ExitFailed : Proof;

    public static readonly Proof Foreign = new ForeignExit();
    public static readonly Proof Fail = new Failed();
    public static readonly Proof ExitFailure = new ExitFailed();

    /// <summary>
    /// Refused and Unserved both become ExitFailure, and any other trace, null included, falls to
    /// Fail; the cases with no payload return shared instances.
    /// </summary>
    public static Proof Of(Trace trace) => trace switch
    {
        Trace.Exit x     => new Passed(new Verified(x.Ip)),
        Trace.Foreign    => Foreign,
        Trace.Refused    => ExitFailure,
        Trace.Unserved   => ExitFailure,
        _                => Fail,
    };

    public Verified? Proven => (this as Passed)?.Verified;
}

public sealed class TraceCountries
{
    /// <summary>
    /// Replaced whole rather than mutated, and volatile so a reader on another thread sees the
    /// newest map reference.
    /// </summary>
    private volatile Dictionary<string, ValueList<string>> byId;

    public TraceCountries(IEnumerable<TransportEndpoint> entries) { byId = ById(entries); }

    private static Dictionary<string, ValueList<string>> ById(IEnumerable<TransportEndpoint> entries)
    {
        var map = new Dictionary<string, ValueList<string>>();
        // When ids repeat, the later entry wins.
        foreach (var entry in entries) map[entry.Id] = entry.TraceCountries;
        return map;
    }

    /// <summary>A null or unknown id sheds nothing.</summary>
    public ValueList<string> Of(string? id)
        => id is not null && byId.TryGetValue(id, out var countries) ? countries : [];

    /// <summary>
    /// Returns copies of the running endpoints with their countries taken from the current map; an
    /// unknown id gets an empty list.
    /// </summary>
    public List<TransportEndpoint> Onto(IEnumerable<TransportEndpoint> running)
        => running.Select(e => e with { TraceCountries = Of(e.Id) }).ToList();

    public void Followed(Bootstrap.Following f)
    {
        // When the following ends, the previous map is kept.
        if (!f.Ends) byId = ById(f.Entries);
    }
}

/// <summary>Validated networks first, then the most recently added.</summary>
public sealed class NetworkRanking<N>
{
    public List<N> Ranked()
    {
        // Reverse puts the newest first, and the stable descending sort then lifts validated
        // networks ahead. Adding A, B and C and validating A gives A, C, B.
        lock (networks)
            return networks.Reverse().OrderByDescending(n => n.Value).Select(n => n.Key).ToList();
    }

    public void Add(N network)
    {
        lock (networks)
        {
            // Removing first moves a re-added network to the end, making it the newest, and resets
            // it to unvalidated.
            networks.Remove(network);
            networks[network] = false;
        }
    }

    /// <summary>False for an unknown network or an unchanged state.</summary>
    public bool SetValidated(N network, bool validated)
    {
        lock (networks)
        {
            if (!networks.TryGetValue(network, out var was)) return false;
            networks[network] = validated;
            return was != validated;
        }
    }

    public void Remove(N network)
    {
        lock (networks) networks.Remove(network);
    }

    private readonly OrderedDictionary<N, bool> networks = new();
}

/// <summary>What the device has fixed for a peer across reboots and blackouts.</summary>
public sealed record EndpointRecord(
    long? VerifiedAt = null, long? FailedAt = null, int ConsecutiveFailures = 0,
    double? RttMs = null, double? GoodputKbps = null, long? SampledAt = null)
{
    /// <summary>Verified once and not failed since.</summary>
    public bool Verified => VerifiedAt is not null && ConsecutiveFailures == 0;
}

/// <summary>A network's record in the catalogue.</summary>
public sealed record NetworkRecord(
    long UsedAt, OrderedDictionary<string, EndpointRecord>? Endpoints = null, long? LastDiscretionarySwitchAt = null, string? AccessCountry = null, ValueList<string>? Unmeasured = null,
    string? Type = null, string? Carrier = null, string? Tag = null, long? TagAt = null)
{
    /// <summary>
    /// A null Endpoints or Unmeasured becomes an empty collection, so readers need no null check.
    /// </summary>
    public OrderedDictionary<string, EndpointRecord> Endpoints { get; init; } = Endpoints ?? new();
    public ValueList<string> Unmeasured { get; init; } = Unmeasured ?? [];

    /// <summary>
    /// Copies the endpoint map, so the original record is unchanged; an existing id keeps its
    /// position and a new id is appended.
    /// </summary>
    internal NetworkRecord WithEndpoint(string id, EndpointRecord record)
        => this with { Endpoints = new(Endpoints) { [id] = record } };
}

public sealed record Visit(long Since, string? Tag = null, bool Active = true);
