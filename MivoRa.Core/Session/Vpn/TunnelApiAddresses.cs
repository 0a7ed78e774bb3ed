/*
 * Caches IP addresses for API host names and resolves each host through an ordered list of
 * lookups, where the first non-empty answer wins and each failure is reported through the
 * callback. A lock guards the shared cache so that For can read it while Resolve is filling it.
 */
using System.Net;

namespace MivoRa.Session.Vpn;

public sealed class TunnelApiAddresses
{
    private readonly Dictionary<string, IPAddress[]> known =
        new(StringComparer.OrdinalIgnoreCase);
    private readonly Lock gate = new();

    public IPAddress? For(string host)
    {
        using var _ = gate.EnterScope();
        var all = known.GetValueOrDefault(host) ?? [];
        // Prefers the first IPv4 address, else the first of any family; an unknown host gives
        // null.
        return all.FirstOrDefault(a =>
            a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            ?? all.FirstOrDefault();
    }

    public async Task<IReadOnlyList<IPAddress>> Resolve(
        IEnumerable<string> hosts,
        IReadOnlyList<(string path, Func<string, CancellationToken, Task<IPAddress[]>> lookup)>
            resolvers,
        Action<string> recordFailure,
        CancellationToken ct)
    {
        var names = hosts.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        foreach (var host in names)
        {
            // IP literals are stored as they are, with no lookup.
            if (IPAddress.TryParse(host, out var literal))
            {
                using var _ = gate.EnterScope();
                known[host] = [literal];
                continue;
            }
            foreach (var (path, lookup) in resolvers)
            {
                IPAddress[] addrs;
                // Errors are recorded and the next resolver is tried, except cancellation of ct
                // itself, which propagates.
                try { addrs = await lookup(host, ct); }
                catch (Exception e) when (!(e is OperationCanceledException && ct.IsCancellationRequested))
                {
                    recordFailure($"api lookup {host} via {path}: {e.Message}");
                    continue;
                }
                if (addrs.Length > 0)
                {
                    using var _ = gate.EnterScope();
                    known[host] = addrs;
                    break;
                }
                recordFailure($"api lookup {host} via {path}: no address");
            }
        }
        using var _g = gate.EnterScope();
        // Hosts whose lookups all failed still contribute any addresses cached by earlier calls.
        return names.SelectMany(h => known.GetValueOrDefault(h) ?? []).Distinct().ToList();
    }
}
