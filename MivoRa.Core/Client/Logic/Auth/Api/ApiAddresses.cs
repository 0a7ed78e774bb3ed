using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// Where the API's names resolve — in whatever network the platform holds the sockets in.
/// One answer serves every consumer, and a failed lookup keeps the newest answer served
/// rather than losing the address.
/// </summary>
public sealed class ApiAddresses
{
    private readonly Func<string, CancellationToken, Task<IPAddress[]>> _lookup;
    private readonly ConcurrentDictionary<string, IPAddress[]> _known = new(StringComparer.OrdinalIgnoreCase);

    public ApiAddresses(Func<string, CancellationToken, Task<IPAddress[]>> lookup) => _lookup = lookup;

    /// <summary>The addresses the host last resolved to in this network — empty until it resolved.</summary>
    public IPAddress[] Known(string host) =>
        _known.TryGetValue(host, out var answered) ? answered : [];

    public async Task<IPAddress[]> ResolveAsync(string host, CancellationToken ct)
    {
        try
        {
            var resolved = await _lookup(host, ct);
            // An empty answer never overwrites a remembered one, so a lookup that returns nothing
            // keeps the last good addresses.
            if (resolved.Length > 0)
                _known[host] = resolved;

            return resolved.Length > 0 ? resolved : Known(host);
        }
        catch (SocketException) when (Known(host) is { Length: > 0 } last)
        {
            return last;
        }
    }
}
