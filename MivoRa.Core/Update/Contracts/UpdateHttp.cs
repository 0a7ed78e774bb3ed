using System.Globalization;
using System.Net.Sockets;
using System.Security.Authentication;

namespace MivoRa.Update.Contracts;

/// <summary>
/// The rules an update download keeps over HTTP.
/// </summary>
public static class UpdateHttp
{
    /// <summary>
    /// The longest wait for the headers or the next byte before an attempt counts as stalled.
    /// </summary>
    public static readonly TimeSpan StallBound = TimeSpan.FromSeconds(30);

    /// <summary>
    /// The pause after the given number of attempts in a row that gained nothing: 2 s, doubling, at most a minute.
    /// </summary>
    public static TimeSpan Backoff(int idle) => TimeSpan.FromSeconds(Math.Min(60, 1 << Math.Clamp(idle, 1, 6)));

    /// <summary>
    /// Statuses that say the server may answer a later attempt: timeouts, throttling and passing server trouble.
    /// </summary>
    public static bool RetryableStatus(int status) => status is 408 or 429 or 500 or 502 or 503 or 504;

    /// <summary>
    /// Whether the failure came from the connection rather than from this program or the file system.
    /// </summary>
    public static bool IsNetwork(Exception e) =>
        First<HttpRequestException>(e) is not null || First<HttpIOException>(e) is not null
        || First<SocketException>(e) is not null || First<AuthenticationException>(e) is not null
        || First<TimeoutException>(e) is not null;

    /// <summary>
    /// The result tag of a network failure: dns, connect, tls, timeout, ended or reset.
    /// </summary>
    public static string Classify(Exception e) =>
        First<HttpRequestException>(e)?.HttpRequestError switch
        {
            HttpRequestError.NameResolutionError => "dns",
            HttpRequestError.ConnectionError => "connect",
            HttpRequestError.SecureConnectionError => "tls",
            _ => First<AuthenticationException>(e) is not null ? "tls"
                : First<TimeoutException>(e) is not null
                    || First<SocketException>(e)?.SocketErrorCode == SocketError.TimedOut ? "timeout"
                : First<HttpIOException>(e)?.HttpRequestError == HttpRequestError.ResponseEnded ? "ended"
                : "reset",
        };

    /// <summary>
    /// What a report of an attempt carries.
    /// </summary>
    public static IReadOnlyDictionary<string, string> Details(int attempt, long bytes, long size, bool resumed,
        int? status, TimeSpan took) => new Dictionary<string, string>
    {
        ["attempt"] = attempt.ToString(CultureInfo.InvariantCulture),
        ["bytes"] = bytes.ToString(CultureInfo.InvariantCulture),
        ["size"] = size.ToString(CultureInfo.InvariantCulture),
        ["resumed"] = resumed ? "true" : "false",
        ["status"] = status?.ToString(CultureInfo.InvariantCulture) ?? "none",
        ["seconds"] = took.TotalSeconds.ToString("0", CultureInfo.InvariantCulture),
    };

    /// <summary>
    /// The exception and its inner exceptions are searched, outermost first.
    /// </summary>
    private static T? First<T>(Exception? e) where T : Exception
    {
        for (; e is not null; e = e.InnerException)
        {
            if (e is T found)
            {
                return found;
            }
        }

        return null;
    }
}
