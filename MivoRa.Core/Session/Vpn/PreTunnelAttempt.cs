using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

/// <summary>
/// One diagnostic row for the API request that runs before the tunnel is usable.
/// </summary>
/// <remarks>
/// Once the row is decided, a later result does not rewrite it.
/// </remarks>
public sealed class PreTunnelAttempt
{
    /// <summary>Records the request's result once. When the network changed meanwhile, the row
    /// is recorded untagged and a tag fetched later is ignored.</summary>
    public void Ended(string result)
    {
        // The identity is read before taking the lock, so the callback never runs under the gate.
        var identity = identityNow();
        lock (gate)
        {
            // The first caller wins between Ended and HandedOver. Any later result is dropped.
            if (decided)
            {
                return;
            }

            decided = true;
            // When no identity can be read, the row is marked decided but no result is written.
            if (identity is null)
            {
                return;
            }

            // The network changed between start and end. The row is recorded untagged now, and
            // moved stops the tag fetch from overwriting it with a tag from the old network.
            if (identity != start.Identity)
            {
                moved = true;
                memory.Untagged(key, p, visit, start.Remembers);
            }
        }

        // The result is written outside the gate. Duration is measured from construction on the
        // supplied clock.
        memory.ApiEnded(key, visit, result, now() - StartedAt, p);
    }

    /// <summary>Marks the row decided without recording a result.</summary>
    public void HandedOver()
    {
        lock (gate)
        {
            decided = true;
        }
    }

    private PreTunnelAttempt(TransportMemory memory, Access start, string key, string visit,
        TransportSelection p, Func<string?> identityNow, Func<long> now)
    {
        this.memory = memory;
        this.start = start;
        this.key = key;
        this.visit = visit;
        this.p = p;
        this.identityNow = identityNow;
        this.now = now;
        StartedAt = now();
    }

    private readonly TransportMemory memory;
    private readonly Access start;
    private readonly string key;
    private readonly string visit;
    private readonly TransportSelection p;
    private readonly Func<string?> identityNow;
    private readonly Func<long> now;
    private readonly long StartedAt;
    private readonly Lock gate = new();
    private bool decided, moved;

    private void Fetched(string? tag)
    {
        lock (gate)
        {
            // Once the row was recorded as moved, the late tag would describe the wrong network,
            // so it is dropped.
            if (moved)
            {
                return;
            }

            if (tag is not null)
            {
                memory.Tagged(key, tag, p, visit, false);
            }
            else
            {
                memory.Untagged(key, p, visit, start.Remembers);
            }
        }
    }

    /// <summary>Starts a row only when diagnostics are on, and fetches the network's tag
    /// alongside the request.</summary>
    public static PreTunnelAttempt? Start<N>(TransportMemory memory, Access<N> access,
        TransportSelection p, Func<N, Task<string?>> fetch, Func<string?> identityNow,
        Func<long> now)
    {
        if (!memory.DiagnosticsOn)
        {
            return null;
        }

        // Each attempt gets a fresh visit id of its own rather than joining a NetworkVisits visit.
        var attempt = new PreTunnelAttempt(memory, access, memory.Key(access, p), Guid.NewGuid().ToString(),
            p, identityNow, now);
        // The tag fetch runs in the background and does not delay the request. It may finish
        // before or after Ended.
        Async.Launch(async () =>
        {
            var tag = await fetch(access.Network);
            attempt.Fetched(tag);
        });
        return attempt;
    }

    /// <summary>The row's result for a failed request, or null for a failure that records
    /// nothing. A network failure without a manifest counts as a manifest failure.</summary>
    public static string? Result(Exception e, bool manifest)
    {
        // A cancellation is recorded only when a timeout sits in its chain. A plain user cancel
        // records nothing.
        if (e is OperationCanceledException && !TimedOut(e))
        {
            return null;
        }

        if (e is ManifestException)
        {
            return "manifest";
        }

        // Network failures without a manifest are charged to the manifest. With one, they are
        // ranked stall, dns, timeout, tls, then reset, and the first match wins.
        return IsNetwork(e)
            ? !manifest
                ? "manifest"
                : Has<ApiStall>(e) ? "stall"
                : Has<SocketException>(e, s => s.SocketErrorCode
                    is SocketError.HostNotFound or SocketError.TryAgain
                        or SocketError.NoData) || Has<HttpRequestException>(e,
                    h => h.HttpRequestError == HttpRequestError.NameResolutionError) ? "dns"
                : TimedOut(e) ? "timeout"
                : Has<AuthenticationException>(e) || Has<HttpRequestException>(e,
                    h => h.HttpRequestError == HttpRequestError.SecureConnectionError) ? "tls"
                : "reset"
            : e switch
            {
                UpdateRequiredException => "policy",
                ConnectionNotReadyException r => r.Unvouched
                    ? "manifest" : "server",
                System.Text.Json.JsonException => "server",
                ApiException { Code: "unauthenticated", RequestId: null } => null,
                ApiException { RequestId: not null, Status: >= 400 and <= 499 } => "policy",
                ApiException => "server",
                _ => null,
            };
    }

    /// <remarks>Transport failures, and any failure with a timeout in its chain.</remarks>
    private static bool IsNetwork(Exception e) => e is
        IOException or HttpRequestException or SocketException or TimeoutException
        or AuthenticationException || TimedOut(e);

    private static bool TimedOut(Exception e) =>
        Has<TimeoutException>(e) || Has<SocketException>(e,
            s => s.SocketErrorCode == SocketError.TimedOut);

    /// <summary>
    /// The exception and its inner exceptions are searched, outermost first. A null test accepts
    /// any T.
    /// </summary>
    private static bool Has<T>(Exception? e, Func<T, bool>? test = null)
        where T : Exception
    {
        for (; e is not null; e = e.InnerException)
        {
            if (e is T match && (test?.Invoke(match) ?? true))
            {
                return true;
            }
        }

        return false;
    }
}
