/*
 * Sends one request to each API address in turn until one answers. SendAsync reads the address
 * list on every call, puts the address that last answered first, and buffers the body once so that
 * Copy can build a fresh message for each attempt. Exceptions the filter accepts, and 502, 503 or
 * 504 answers to replayable requests, move on to the next address. A stalled send is queued again
 * at the back, up to StallRetries times. The only state shared between requests is _preferred.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Observability;
using MivoRa.Session.Vpn;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// Sends each request to the API's addresses in turn, the one that last answered first,
/// and moves on to the next only where the request can safely be sent again.
/// </summary>
internal sealed class ApiRouting(
    Func<CancellationToken, Task<IReadOnlyList<string>>> apiUrls,
    Action<string, string, int, string>? recovered = null) : DelegatingHandler
{
    public static readonly Uri Base = new("https://api.invalid/");

    /// <summary>
    /// Counts re-queues for the whole request across all addresses, not for each address.
    /// </summary>
    public const int StallRetries = 2;

    /// <summary>
    /// Read once per request, and written after any answer that is not a gateway failure.
    /// </summary>
    private volatile string? _preferred;

    /// <summary>A request a second send cannot change: a <c>GET</c>, <c>PUT</c> or
    /// <c>DELETE</c>, or one that carries an idempotency key.</summary>
    internal static bool Replayable(HttpRequestMessage request) =>
        request.Method == HttpMethod.Get
        || request.Method == HttpMethod.Put
        || request.Method == HttpMethod.Delete
        || request.Headers.Contains("Idempotency-Key");

    /// <summary>A failure that proves nothing reached the address — the name, the network
    /// path or the certificate — and that the body could not yet have left the client.</summary>
    private static readonly HashSet<HttpRequestError> _notSent = new()
    {
        HttpRequestError.NameResolutionError,
        HttpRequestError.ConnectionError,
        HttpRequestError.SecureConnectionError,
    };

    /// <summary>
    /// Only a request with content qualifies. A POST without an idempotency key that fails with a
    /// ConnectionError still moves on, because its body never left.
    /// </summary>
    internal static bool NothingSent(HttpRequestMessage request, Exception e, CancellationToken ct) =>
        request.Content is not null
        && ((e is HttpRequestException h && _notSent.Contains(h.HttpRequestError))
            || ConnectTimedOut(e, ct));

    /// <summary>A timeout of the client's own, not a cancellation by the caller.</summary>
    internal static bool ConnectTimedOut(Exception e, CancellationToken ct) =>
        e is OperationCanceledException && e.InnerException is TimeoutException && !ct.IsCancellationRequested;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        IReadOnlyList<string> urls = await apiUrls(cancellationToken);
        string? preferred = _preferred;
        // With urls [A, B, C] and preferred B, the order is B, A, C. If the preferred address is
        // no longer listed, the list order stands.
        IEnumerable<string> order = preferred is not null && urls.Contains(preferred)
            ? urls.Where(u => u != preferred).Prepend(preferred)
            : urls;
        bool replayable = Replayable(request);
        // Read once here because each attempt needs its own ByteArrayContent.
        byte[]? body = request.Content is null ? null : await request.Content.ReadAsByteArrayAsync(cancellationToken);
        string pathAndQuery = request.RequestUri!.PathAndQuery.TrimStart('/');

        Exception? failure = null;
        HttpResponseMessage? last = null;
        (string Url, int Status)? gatewayFailed = null;

        Queue<string> tries = new(order);
        int stallRetries = 0;
        while (tries.TryDequeue(out string? url))
        {
            HttpRequestMessage attempt = Copy(request, new Uri(new Uri(url.TrimEnd('/') + "/"), pathAndQuery), body);
            HttpResponseMessage response;
            try
            {
                // Stamp always returns true, so every failure records its host before the filter
                // decides. A failure that is rejected propagates at once, and no other address is
                // tried.
                response = await base.SendAsync(attempt, cancellationToken);
            }
            catch (Exception e) when (ApiReach.Stamp(e, attempt.RequestUri) && (
                (e is HttpRequestException && replayable)
                || NothingSent(request, e, cancellationToken)
                || (replayable && ConnectTimedOut(e, cancellationToken))))
            {
                failure = e;
                // Re-queued at the back, so the remaining addresses are tried before this one
                // again.
                if (e is ApiStall && stallRetries < StallRetries)
                {
                    stallRetries++;
                    tries.Enqueue(url);
                }
                continue;
            }
            // A request that is not replayable returns whatever status it got, including a gateway
            // error.
            if (!(replayable && response.StatusCode is HttpStatusCode.BadGateway
                    or HttpStatusCode.GatewayTimeout or HttpStatusCode.ServiceUnavailable))
            {
                last?.Dispose();
                _preferred = url;
                // Fires only when an earlier address failed with a gateway status and the
                // request's Series option is true. It names that first failed address and its
                // status.
                if (gatewayFailed is var (failedUrl, failedStatus)
                    && request.Options.TryGetValue(ApiTracingHandler.Series, out bool series) && series)
                    (recovered ?? ApiTracingHandler.Recovered)(
                        Tracing.Route(request.Method, request.RequestUri!), failedUrl, failedStatus, url);
                return response;
            }
            last?.Dispose();
            // Kept undisposed, so that it can be returned if no later address answers.
            last = response;
            gatewayFailed ??= (url, (int)response.StatusCode);
        }

        // A kept gateway response wins over any later exception. The new exception is thrown only
        // when the list was empty.
        return last ?? throw failure
            ?? new HttpRequestException("the manifest names no API URL");
    }

    internal static HttpRequestMessage Copy(HttpRequestMessage request, Uri uri, byte[]? body)
    {
        // Options and headers are copied across. Content headers are copied only when a body
        // exists.
        HttpRequestMessage copy = new(request.Method, uri) { Version = request.Version, VersionPolicy = request.VersionPolicy };
        foreach (KeyValuePair<string, object?> option in request.Options)
            ((IDictionary<string, object?>)copy.Options)[option.Key] = option.Value;
        foreach (KeyValuePair<string, IEnumerable<string>> header in request.Headers)
            copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
        if (body is not null)
        {
            copy.Content = new ByteArrayContent(body);
            foreach (KeyValuePair<string, IEnumerable<string>> header in request.Content!.Headers)
                copy.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }
        return copy;
    }
}
