using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>Why the API answered nothing — what is reported with it, and which message
/// reaches the user.</summary>
public sealed record ApiUnreached(NetworkVerdict Verdict, string? Host, string? Issuer, string? Subject)
{
    public string Name => Verdict switch
    {
        NetworkVerdict.Intercepted => "intercepted",
        NetworkVerdict.Blocked => "blocked",
        NetworkVerdict.CaptivePortal => "captive_portal",
        NetworkVerdict.Clock => "clock",
        _ => "offline",
    };

    /// <summary>Without one the exception's own text stands.</summary>
    public string? MessageKey => Verdict switch
    {
        NetworkVerdict.Intercepted => "Connection_Error_ApiIntercepted",
        NetworkVerdict.Blocked => "Connection_Error_ApiBlocked",
        NetworkVerdict.CaptivePortal => "Connection_Error_CaptivePortal",
        NetworkVerdict.Clock => "Connection_Error_Clock",
        _ => null,
    };

    /// <summary>An interception, a captive portal and a stopped clock are worth a report —
    /// but only the first of a run, for the same verdict.</summary>
    public bool Reported => Verdict is NetworkVerdict.Intercepted
        or NetworkVerdict.CaptivePortal or NetworkVerdict.Clock;

    public Dictionary<string, string> Tags
    {
        get
        {
            // A new dictionary on every read, so callers may add to it freely.
            Dictionary<string, string> tags = new() { ["network.verdict"] = Name };
            if (Host is not null) tags["api.host"] = Host;
            if (Issuer is not null) tags["tls.issuer"] = Issuer;
            if (Subject is not null) tags["tls.subject"] = Subject;
            return tags;
        }
    }
}

/// <summary>
/// A request the API never answered — kept as the <see cref="HttpRequestException"/> it
/// is (the reconnect engine, the tunnel and everything that catches one keep working),
/// with its verdict and its own grouping.
/// </summary>
public sealed partial class ApiUnreachableException : HttpRequestException, IReported
{
    public ApiUnreached Reach { get; }

    public IReadOnlyDictionary<string, string> Tags
    {
        get
        {
            // Reach.Tags builds a fresh dictionary, so adding keys here leaves the record
            // untouched.
            Dictionary<string, string> tags = Reach.Tags;
            tags["error.kind"] = "network";
            tags["http.request_error"] = HttpRequestError.ToString();
            return tags;
        }
    }

    /// <summary>
    /// Grouping by verdict and issuer keeps each intercepting certificate its own issue; "-" stands
    /// for none.
    /// </summary>
    public IReadOnlyList<string> Fingerprint => ["network", Reach.Name, Reach.Issuer ?? "-"];

    private volatile bool _due;
    public bool Reportable => _due;

    /// <summary>Filed only when the verdict changes or never has — so a member walking a
    /// captive portal leaves one event, then one each time it turns.</summary>
    internal void Send(string operation)
    {
        // The flag is raised only for the length of the report call, so whatever reads Reportable
        // during it sees true and at no other time.
        _due = true;
        Reporting.Report(this, operation, SentryLevel.Warning);
        _due = false;
    }
}

/// <summary>
/// The API's one TLS seam: reads every connection it verified, probes the internet only
/// when one fails, and turns a failure the transport reported into a verdict.
/// </summary>
public sealed class ApiReach(Func<bool> online, Func<bool> idle, IInternetReference? reference)
{
    /// <summary>What the rejected certificate proves — the issuer and the subject — and
    /// the chain's word on a stopped clock, read while the handshake's own data is still
    /// on hand. TLS closes after a rejection, so the connection cannot be read later.</summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string,
        (string Issuer, string Subject, bool Stopped)> _rejected
            = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The key a failure carries the host it was sent to under.</summary>
    private const string HOST = "mivora.api.host";

    /// <summary>
    /// Holds the last reported verdict as an int; -1 means none yet, so the first reported verdict
    /// of any kind always differs and is filed.
    /// </summary>
    private int _reported = -1;

    public static SocketsHttpHandler Observing(SocketsHttpHandler handler)
    {
        RemoteCertificateValidationCallback? own = handler.SslOptions.RemoteCertificateValidationCallback;
        // The handler's own callback, if any, still decides trust; without one, only an error-free
        // policy result counts as trusted. Either way the answer is recorded per host before it is
        // returned.
        handler.SslOptions.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) =>
            Observed((sender as SslStream)?.TargetHostName, certificate, chain,
                own?.Invoke(sender, certificate, chain, errors) ?? errors == SslPolicyErrors.None);
        return handler;
    }

    /// <summary>Read the verdict a handshake produced, kept until the next one to the
    /// same host tells otherwise. <paramref name="trusted"/> passes through.</summary>
    public static bool Observed(string? host, X509Certificate? certificate, X509Chain? chain, bool trusted)
    {
        if (!string.IsNullOrEmpty(host))
        {
            if (!trusted && certificate is not null)
            {
                // A chain that failed on NotTimeValid points to the local clock rather than a
                // substituted certificate.
                bool stopped = chain?.ChainStatus.Any(s => s.Status.HasFlag(X509ChainStatusFlags.NotTimeValid)) == true;
                _rejected[host] = (certificate.Issuer, certificate.Subject, stopped);
            }
            else _rejected.TryRemove(host, out _);
        }
        return trusted;
    }

    /// <summary>Remember the host a failure was sent to.</summary>
    public static bool Stamp(Exception e, Uri? uri)
    {
        if (uri is not null) e.Data[HOST] = uri.Host;
        // Always true so it can sit inside an exception filter, tagging the failure without
        // changing whether it is caught.
        return true;
    }

    /// <summary>The verdict a failure already carries, for whoever caught it.</summary>
    public static ApiUnreached? Of(Exception e)
    {
        // Walks inner exceptions so a verdict wrapped by a later layer is still found.
        for (Exception? cur = e; cur is not null; cur = cur.InnerException)
        {
            switch (cur)
            {
                case ApiUnreachableException u: return u.Reach;
                case ApiStageFailure s when s.Reach is not null: return s.Reach;
            }
        }
        return null;
    }

    /// <summary>The key that phrases it where no exception still crosses.</summary>
    public static string? MessageKey(Exception e) => Of(e)?.MessageKey;

    /// <summary><see cref="HttpRequestError.Unknown"/> where the chain carries no request
    /// failure.</summary>
    internal static HttpRequestError RequestError(Exception e) =>
        First<HttpRequestException>(e)?.HttpRequestError ?? HttpRequestError.Unknown;

    /// <summary>A request the API answered again clears the run, so it is reported anew.</summary>
    public void Answered() => Volatile.Write(ref _reported, -1);

    public ApiUnreached Classify(Exception e, bool consult = true)
    {
        string? host = null;
        // The first host stamp found, outermost first, wins.
        for (Exception? cur = e; cur is not null && host is null; cur = cur.InnerException)
            host = cur.Data[HOST] as string;

        (string Issuer, string Subject, bool Stopped)? seen =
            host is not null && _rejected.TryGetValue(host, out var found)
            && First<AuthenticationException>(e) is not null ? found : null;
        // A remembered rejection counts only when the failure itself was an authentication error;
        // a plain connect failure to a host rejected earlier is not an interception.
        bool intercepted = seen is not null;

        // An interception is judged even offline; otherwise no network means offline without
        // probing.
        if (!intercepted && !online())
            return new ApiUnreached(NetworkVerdict.Offline, host, null, null);

        // The reference is read only when consulting is asked for and the idle check passes; with
        // no reading, a non-intercepted failure falls to Offline.
        InternetReference? answer = consult && idle() ? reference?.Read() : null;
        // An intercepted failure behind a captive portal is named the portal, since the portal is
        // what substitutes the certificate; otherwise a stopped clock beats interception.
        NetworkVerdict verdict = intercepted
            ? (answer == InternetReference.Captive ? NetworkVerdict.CaptivePortal
                : seen.Value.Stopped ? NetworkVerdict.Clock : NetworkVerdict.Intercepted)
            : answer switch
            {
                InternetReference.Works => NetworkVerdict.Blocked,
                InternetReference.Captive => NetworkVerdict.CaptivePortal,
                _ => NetworkVerdict.Offline,
            };
        return new ApiUnreached(verdict, host, seen?.Issuer, seen?.Subject);
    }

    /// <summary>The exception a failure becomes, with its presentation settled.</summary>
    public ApiUnreachableException Unreached(Exception e, string operation)
    {
        ApiUnreachableException error = new(Classify(e), e);
        int verdict = (int)error.Reach.Verdict;
        // Exchange swaps in the new verdict atomically, so among concurrent failures with the same
        // verdict only one sees a change and files the warning; the rest go out as errors.
        if (error.Reach.Reported && Interlocked.Exchange(ref _reported, verdict) != verdict)
            error.Send(operation);
        else
            Reporting.Report(error, operation, SentryLevel.Error);
        return error;
    }

    private static T? First<T>(Exception e) where T : Exception
    {
        for (Exception? cur = e; cur is not null; cur = cur.InnerException)
            if (cur is T t) return t;
        return null;
    }
}
