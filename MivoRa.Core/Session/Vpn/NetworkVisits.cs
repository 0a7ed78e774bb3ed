using System.Net;
using System.Net.Sockets;

namespace MivoRa.Session.Vpn;

/// <summary>
/// Folds diagnostic results into one visit per network.
/// </summary>
/// <remarks>
/// Everything recorded on one network attaches to one visit until the visit is left. A fetch
/// that finishes after its visit was replaced records nothing.
/// </remarks>
public sealed class NetworkVisits<N>(TransportMemory memory,
    Func<N, Task<string?>> fetch, Func<string?>? newId = null)
{
    /// <summary>
    /// A visit is keyed by network, carrier and identity. A change in any of them starts a new one.
    /// </summary>
    private sealed record Current(N Network, string? Carrier, string Identity, string Id);

    private TransportMemory memory = memory;
    private Func<N, Task<string?>> fetch = fetch;
    private readonly Lock gate = new();
    private readonly Func<string?> newId =
        newId ?? (() => Guid.NewGuid().ToString());
    private Current? current;

    /// <summary>Ends the current visit when it is on the network that was lost.</summary>
    public void Lost(N network)
    {
        lock (gate)
        {
            // Losing some other network leaves the current visit open.
            if (current is { } visit
                && EqualityComparer<N>.Default.Equals(visit.Network, network))
            {
                memory.EndVisit(visit.Id);
                current = null;
            }
        }
    }

    /// <summary>The current visit's id, starting a new visit when the network, its cellular
    /// carrier or its identity changed; null when diagnostics are off.</summary>
    public string? Enter(N network, string key, TransportSelection p,
        string identity = "", bool remembers = true)
    {
        lock (gate)
        {
            // The check runs under the gate on every call, so turning diagnostics off stops new
            // visits at once.
            if (!memory.DiagnosticsOn)
            {
                return null;
            }

            // The cellular carrier goes on the visit: a change of carrier is a new visit even
            // under the same identity string.
            var row = memory.Network(key, p);
            var carrier = row?.Type == "cellular" ? row.Carrier : null;
            if (current is { } visit
                && EqualityComparer<N>.Default.Equals(visit.Network, network)
                && visit.Carrier == carrier
                && visit.Identity == identity)
            {
                return visit.Id;
            }

            // The replaced visit is ended before the new one is stored, so there is at most one
            // open visit.
            if (current is not null)
            {
                memory.EndVisit(current.Id);
            }

            // newId may return null. It is forced non-null here without a check.
            var started = new Current(network, carrier, identity, newId()!);
            current = started;
            Async.Launch(async () =>
            {
                var tag = await fetch(network);
                lock (gate)
                {
                    // A fetch that finishes after its visit was replaced or lost writes nothing.
                    // The reference comparison tells apart two visits with equal fields.
                    if (!ReferenceEquals(current, started))
                    {
                        return;
                    }

                    if (tag is not null)
                    {
                        memory.Tagged(key, tag, p, started.Id, remembers);
                    }
                    else
                    {
                        memory.Untagged(key, p, started.Id, remembers);
                    }
                }
            });
            return started.Id;
        }
    }

    /// <remarks>The network's identity string. IPv4 gateways stand for the network when there
    /// are any, and the list is sorted so that its order does not matter.</remarks>
    public static string Identity(long handle, string? interfaceName, string type,
        IEnumerable<IPAddress> gateways, bool metered, string? carrier)
    {
        // The input is copied to a list once, so a lazy sequence is enumerated only once.
        var listed = gateways.ToList();
        var four = listed.Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToList();
        // Only IPv4 gateways are used when any exist, so adding an IPv6 gateway does not change
        // the identity. Ordinal sorting makes the string independent of gateway order.
        var agreed = (four.Count > 0 ? four : listed)
            .Select(a => a.ToString()).Order(StringComparer.Ordinal);
        // Fields are joined in a fixed order with "|". A null interface or carrier becomes an
        // empty field, and metered becomes "true" or "false".
        return string.Join("|",
        [
            handle.ToString(), interfaceName ?? "", type, string.Join(",", agreed),
            metered ? "true" : "false", carrier ?? "",
        ]);
    }
}
