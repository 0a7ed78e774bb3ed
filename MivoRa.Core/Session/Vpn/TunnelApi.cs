/*
 * Runs a VPN client's network checks and API calls over a given tunnel path. It fetches a trace
 * page to learn the exit address and country, resolves names by racing queries to several DNS
 * servers over stream connections, renews the session by posting the renewal token to the API
 * URLs, and sends anonymous telemetry requests. Each call reads settings() and apiUrls() when it
 * starts and reports human-readable failures through recordFailure. IsNetwork sorts exceptions:
 * network and timeout errors become failure results, while cancellation by the caller's token
 * still propagates.
 */
using System.Buffers.Binary;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

/// <summary>
/// apiUrls and settings are delegates, so a changed URL list or setting takes effect on the next
/// call without rebuilding the object; a null transports falls back to TransportKinds.Header in
/// Renew.
/// </summary>
public sealed class TunnelApi(
    Func<IReadOnlyList<string>> apiUrls, string sessionId, string renewalToken,
    string clientHeader, Func<long> elapsedRealtime, Func<TunnelSettings> settings, TimeProvider time,
    Action<string> recordFailure, string? transports = null)
{
    public const string ClientHeaderName = "MivoRa-Client";

    /// <summary>
    /// Upper bound on the length of the trace URL that the settings serve; longer text is treated
    /// as no URL.
    /// </summary>
    const int TraceUrlMax = 2048;
    /// <summary>
    /// Cap on how much of a trace response body is read before parsing.
    /// </summary>
    const int TraceMaxBytes = 4096;

    public const long OwnTraceTimeoutMs = 5_000;
    /// <summary>
    /// A served URL equal to this one is swapped for CloudflareTrace, so the host handed to
    /// clientFor is an address literal rather than a name.
    /// </summary>
    static readonly Uri FleetTrace = new("https://cloudflare.com/cdn-cgi/trace");
    public static readonly Uri CloudflareTrace = new("https://1.1.1.1/cdn-cgi/trace");

    /// <summary>
    /// The renewal token is fixed per instance, so the JSON body is encoded once and reused by
    /// every renew attempt.
    /// </summary>
    readonly string renewBody = ApiJson.Encode(new RenewRequest(renewalToken));

    /// <summary>
    /// Results: Trace.Unserved for an unusable URL; Trace.Refused when a certificate was rejected
    /// and the request then failed; Foreign or Exit from ParseTrace; null for a missing path,
    /// unresolved host, non-200 status, no valid ip, timeout or other network error.
    /// </summary>
    public async Task<Trace?> TraceOn<N>(N? path, Func<N, string, System.Net.Security.RemoteCertificateValidationCallback, CancellationToken, Task<HttpClient?>> clientFor, string country, IReadOnlyList<string> traceCountries, CancellationToken ct)
    {
        var s = settings();
        var text = s.TraceUrl;
        // The URL must be at most 2048 characters, absolute, http or https, and carry no user
        // info; anything else counts as not served.
        if (text is null || text.Length > TraceUrlMax
                         || !Uri.TryCreate(text, UriKind.Absolute, out var url)
                         || url.Scheme is not ("https" or "http")
                         || url.UserInfo.Length > 0) { recordFailure("trace: no trace URL served"); return new Trace.Unserved(); }
        if (url.AbsoluteUri == FleetTrace.AbsoluteUri)
        {
            url = CloudflareTrace;
        }

        // The URL is checked before the path, so a missing URL reports Unserved even when no VPN
        // network exists.
        if (path is null)
        {
            recordFailure("trace: VPN network unavailable");
            return null;
        }

        // Set by Verify whenever any certificate check saw policy errors; returning false there
        // fails the handshake, and the exception caught below then becomes Trace.Refused instead
        // of null.
        var refused = false;
        bool Verify(object? _, System.Security.Cryptography.X509Certificates.X509Certificate? cert, System.Security.Cryptography.X509Certificates.X509Chain? chain, System.Net.Security.SslPolicyErrors errors)
        {
            refused |= errors != System.Net.Security.SslPolicyErrors.None;
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        try
        {
            var answer = await Async.WithTimeout(time, s.EchoTimeoutMs, async c =>
            {
                var http = await clientFor(path, url.Host, Verify, c);
                if (http is null)
                {
                    recordFailure($"trace {url.Host}: not resolved");
                    return null;
                }
                using var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, c);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    recordFailure($"trace {url.Host}: HTTP {(int)response.StatusCode}");
                    return null;
                }
                // traceCountries is guarded against null even though its type says non-null.
                var parsed = ParseTrace(await response.Content.ReadBounded(TraceMaxBytes, c), country, traceCountries ?? Array.Empty<string>());
                if (parsed is null)
                {
                    recordFailure($"trace {url.Host}: no valid ip");
                }
                return parsed;
            }, ct);
            // The timeout is recorded here; the value returned then is whatever WithTimeout hands
            // back for an unfinished run.
            if (!answer.completed)
            {
                recordFailure($"trace {url.Host}: no answer within {s.EchoTimeoutMs}ms");
            }
            return answer.value;
        }
        catch (Exception e) when (IsNetwork(e, ct))
        {
            recordFailure($"trace {url.Host}: {(refused ? "certificate refused: " : "")}{e.Message}");
            return refused ? new Trace.Refused() : null;
        }
    }

    public async Task<IPAddress?> Lookup(Func<IPEndPoint, CancellationToken, Task<Stream>> connect, IReadOnlyList<string> dnsServers, string host, CancellationToken ct)
    {
        // A dotted-decimal IPv4 literal needs no query and is returned as is.
        if (Ipv4(host) is { } literal)
        {
            return literal;
        }
        // GetInt32 takes an exclusive upper bound, so the id covers 0 through 65535; FirstA is
        // given the same id to match the reply to this query.
        var id = System.Security.Cryptography.RandomNumberGenerator.GetInt32(65535 + 1);
        var query = DnsMessage.Query(host, id);
        // A name DnsMessage.Query cannot encode yields null without a recorded failure.
        if (query is null)
        {
            return null;
        }
        return await FirstAnswer(connect, dnsServers, query, settings().EchoTimeoutMs, $"lookup {host}",
            reply => DnsMessage.FirstA(reply, id) is { } a ? new IPAddress(a) : null, ct);
    }

    sealed record Tagged(string? Tag);
    sealed record NetworkTagAnswer(string? Tag = null);

    /// <summary>
    /// One to three digits with no leading zero, so "010" and "00" fail; the 255 limit is checked
    /// numerically in Ipv4.
    /// </summary>
    static readonly Regex Ipv4Part = new(@"^(0|[1-9][0-9]{0,2})$", RegexOptions.CultureInvariant);
    static readonly Regex Ipv6Group = new(@"^[0-9A-Fa-f]{1,4}$", RegexOptions.CultureInvariant);

    /// Decimal octets only: .NET also parses other radixes.
    public static IPAddress? Ipv4(string literal)
    {
        var parts = literal.Split('.');
        return parts.Length is 4 && parts.All(p => Ipv4Part.IsMatch(p) && int.Parse(p) <= 255)
            ? new IPAddress(parts.Select(p => (byte)int.Parse(p)).ToArray())
            : null;
    }

    public static bool IsIpv6(string text)
    {
        var gap = text.IndexOf("::", StringComparison.Ordinal);
        // Rejects text with no colon or with a second "::"; for ":::" the second search starts at
        // index 1 and finds one.
        if (!text.Contains(':') || (gap >= 0 && text.IndexOf("::", gap + 1, StringComparison.Ordinal) >= 0))
        {
            return false;
        }
        var head = gap >= 0 ? text[..gap] : text;
        var tail = gap >= 0 ? text[(gap + 2)..] : "";
        // Empty halves are dropped, but an empty group inside a half, as in "1::2:" or ":1::2",
        // survives the split and fails the hex pattern below.
        var groups = new[] { head, tail }.Where(s => s.Length > 0)
            .SelectMany(s => s.Split(':')).ToList();
        var last = groups.LastOrDefault();
        var embeddedV4 = last is not null && last.Contains('.');
        // An embedded IPv4 part must be a valid Ipv4 literal and must sit after the "::", never in
        // the head with nothing following.
        if (embeddedV4 && (Ipv4(last!) is null || gap >= 0 && tail.Length == 0))
        {
            return false;
        }
        if (!groups.Take(groups.Count - (embeddedV4 ? 1 : 0)).All(Ipv6Group.IsMatch))
        {
            return false;
        }
        var count = groups.Count + (embeddedV4 ? 1 : 0);
        // Without "::" exactly eight groups are needed; with it at most seven, because "::" stands
        // for at least one zero group.
        return gap < 0 ? count is 8 : count <= 7;
    }

    /// <summary>
    /// The ip value must be an IPv4 or IPv6 literal. A loc matching country or any traceCountries
    /// entry, ignoring case, gives Exit, as does an absent or unusable loc; any other two-letter
    /// code gives Foreign. Example: loc=DE with country "de" gives Exit.
    /// </summary>
    public static Trace? ParseTrace(string body, string country, IReadOnlyList<string>? traceCountries = null)
    {
        var text = TraceValue(body, "ip");
        if (text is null || (Ipv4(text) is null && !IsIpv6(text)))
        {
            return null;
        }
        var loc = TraceLoc(body);
        if (loc is not null && !loc.Equals(country, StringComparison.OrdinalIgnoreCase)
                            && !(traceCountries ?? Array.Empty<string>()).Any(c => loc.Equals(c, StringComparison.OrdinalIgnoreCase)))
        {
            return new Trace.Foreign();
        }
        return new Trace.Exit(text);
    }

    static string? TraceValue(string body, string key)
    {
        // Lines split on '\n' with one trailing '\r' removed; the key is compared exactly and
        // case-sensitively, the first matching line wins, and the value is returned untrimmed.
        foreach (var line in body.Split('\n'))
        {
            var t = line.EndsWith('\r') ? line[..^1] : line;
            var eq = t.IndexOf('=');
            if (eq >= 0 && t[..eq] == key)
            {
                return t[(eq + 1)..];
            }
        }
        return null;
    }

    /// ISO 3166-1 alpha-2, shape only: the decision against the fleet's countries belongs to the
    /// caller.
    public static string? TraceLoc(string body)
    {
        var code = TraceValue(body, "loc")?.Trim();
        // "XX" is treated like a missing or malformed code and yields null; valid codes come back
        // upper-cased.
        return code is not { Length: 2 } || !code.All(char.IsAsciiLetter) || code.Equals("XX", StringComparison.OrdinalIgnoreCase)
            ? null
            : code.ToUpperInvariant();
    }

    /// <summary>
    /// Uses the given client directly with its own fixed 5-second limit; a timeout, non-200 status
    /// or network error all yield null.
    /// </summary>
    public static async Task<string?> OwnCountryTrace(HttpClient http, TimeProvider time, CancellationToken ct)
    {
        try
        {
            var answer = await Async.WithTimeout(time, OwnTraceTimeoutMs, async c =>
            {
                using var response = await http.GetAsync(CloudflareTrace, HttpCompletionOption.ResponseHeadersRead, c);
                return response.StatusCode == HttpStatusCode.OK
                    ? TraceLoc(await response.Content.ReadBounded(TraceMaxBytes, c))
                    : null;
            }, ct);
            return answer.value;
        }
        catch (Exception e) when (IsNetwork(e, ct))
        {
            return null;
        }
    }

    /// <summary>
    /// Hostnames and bad entries in dnsServers are silently dropped, leaving IPv4 literals only.
    /// The first server is asked at once; Stagger posts Turn(i) so server i starts at about
    /// i·timeoutMs/n, and when every open query has ended without an answer the next server is
    /// asked early. The first accepted reply wins within timeoutMs.
    /// </summary>
    async Task<R?> FirstAnswer<R>(
        Func<IPEndPoint, CancellationToken, Task<Stream>> connect,
        IReadOnlyList<string> dnsServers, byte[] query, long timeoutMs, string label,
        Func<byte[], R?> accept, CancellationToken ct) where R : class
    {
        var servers = dnsServers.Select(Ipv4).OfType<IPAddress>().ToList();
        if (servers.Count == 0)
        {
            return null;
        }

        // Unbounded, so TryWrite from the worker tasks always succeeds; open, asked and tasks are
        // changed only by Ask, which runs before the loop or inside it, so they need no lock.
        var events = System.Threading.Channels.Channel.CreateUnbounded<DnsEvent>();
        var open = new List<IPAddress>();
        var asked = 0;
        using var children = CancellationTokenSource.CreateLinkedTokenSource(ct);
        var tasks = new List<Task> { Async.Launch(Stagger) };

        void Ask()
        {
            var server = servers[asked++];
            open.Add(server);
            tasks.Add(Async.Launch(async () =>
            {
                var reply = await AskDns(connect, server, query, timeoutMs, label, children.Token);
                R? accepted = null;
                if (reply is not null)
                {
                    accepted = accept(reply);
                    if (accepted is null)
                    {
                        recordFailure($"{label} {server}: no valid answer");
                    }
                }
                events.Writer.TryWrite(new DnsEvent.Ended(server, accepted));
            }));
        }

        async Task Stagger()
        {
            for (var i = 1; i < servers.Count; i++)
            {
                // Successive differences of floor(i·timeoutMs/n) keep turns from drifting.
                // Example: timeoutMs 1000 and 3 servers give delays 333 and 333, turns at 333 and
                // 666 ms.
                await Async.Delay(time, i * timeoutMs / servers.Count - (i - 1) * timeoutMs / servers.Count, children.Token);
                events.Writer.TryWrite(new DnsEvent.Turn(i));
            }
        }

        try
        {
            Ask();
            var race = await Async.WithTimeout(time, timeoutMs, async c =>
            {
                while (true)
                {
                    switch (await events.Reader.ReadAsync(c))
                    {
                        case DnsEvent.Turn turn:
                            // A turn may find its server already asked through the early-advance
                            // path below, so only servers not yet started are launched; Turn(1)
                            // after that path asks nothing.
                            while (asked <= turn.Index)
                            {
                                Ask();
                            }
                            break;
                        case DnsEvent.Ended ended:
                            open.Remove(ended.Server);
                            if (ended.Value is { } accepted)
                            {
                                // Ended holds the value as object because the event records are
                                // not generic.
                                return (R)accepted;
                            }
                            if (open.Count <= 0)
                            {
                                if (asked >= servers.Count)
                                {
                                    return null;
                                }
                                Ask();
                            }
                            break;
                    }
                }
            }, ct);
            // On timeout each server still open gets its own failure entry.
            if (!race.completed)
            {
                foreach (var server in open)
                {
                    recordFailure($"{label} {server}: no answer within {timeoutMs}ms");
                }
            }
            return race.completed ? race.value : null;
        }
        finally
        {
            // Once Async.Stop has run on the linked source, every launched task is awaited and its
            // exceptions discarded, so no query or stagger task outlives the call.
            Async.Stop(children);
            foreach (var task in tasks)
            {
                try { await task; } catch { }
            }
        }
    }

    abstract record DnsEvent
    {
        public sealed record Turn(int Index) : DnsEvent;
        public sealed record Ended(IPAddress Server, object? Value) : DnsEvent;
    }

    /// <summary>
    /// Connects to port 53 over a stream, writes the query and reads one reply; an invalid reply or
    /// a network error is recorded and returns null.
    /// </summary>
    async Task<byte[]?> AskDns(Func<IPEndPoint, CancellationToken, Task<Stream>> connect, IPAddress server, byte[] query, long timeoutMs, string label, CancellationToken ct)
    {
        try
        {
            await using var stream = await connect(new IPEndPoint(server, 53), ct);
            await stream.WriteAsync(query, ct);
            await stream.FlushAsync(ct);
            var reply = await DnsMessage.Read(stream, ct);
            if (reply is null)
            {
                recordFailure($"{label} {server}: no valid answer");
            }
            return reply;
        }
        catch (Exception e) when (IsNetwork(e, ct))
        {
            recordFailure($"{label} {server}: {e.Message}");
            return null;
        }
    }

    public async Task<Renewal?> Renew<N>(IReadOnlyList<N> networks, Func<N, HttpClient> clientFor, string path, CancellationToken ct)
    {
        if (networks.Count == 0)
        {
            return new Renewal.Transient($"renew: no {path} network", false);
        }
        var urls = apiUrls().Where(u => u.StartsWith("https://", StringComparison.Ordinal)).ToList();
        if (urls.Count == 0)
        {
            return new Renewal.Transient("renew: no HTTPS API URL", false);
        }
        var s = settings();
        // Returned only when no attempt produced any Transient, for example when every attempt
        // timed out.
        var last = new Renewal.Transient($"renew: no API answer within {s.RenewTimeoutMs}ms", false);
        var lastGate = new Lock();
        foreach (var network in networks)
        {
            var client = clientFor(network);
            var won = await ApiRace.First(urls, s.RenewTimeoutMs, s.ApiStaggerMs, time, async (url, c) =>
            {
                using var request = new HttpRequestMessage(HttpMethod.Post,
                    url.TrimEnd('/') + "/v1/connections/" + sessionId + "/renew")
                { Content = new StringContent(renewBody, System.Text.Encoding.UTF8, new MediaTypeHeaderValue("application/json")) };
                request.Headers.TryAddWithoutValidation(ClientHeaderName, clientHeader);
                request.Headers.TryAddWithoutValidation("MivoRa-Transports", transports ?? TransportKinds.Header);
                Renewal outcome;
                try
                {
                    using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, c);
                    // Taken right after the headers arrive and before the body is read, so body
                    // download time does not shift the timestamp passed with the Date header to
                    // Classify.
                    var receivedAt = elapsedRealtime();
                    var code = (int)response.StatusCode;
                    var body = await response.Content.ReadBounded(16 * 1024, c);
                    outcome = RenewalPolicy.Classify(code, body, response.Headers.Date, receivedAt);
                }
                catch (Exception e) when (IsNetwork(e, c))
                {
                    outcome = new Renewal.Transient($"renew via {path} {request.RequestUri!.Host}: {e.Message}", false);
                }
                if (outcome is Renewal.Transient transient)
                {
                    // Keeps the most informative failure. A transient that the server actually
                    // answered replaces any earlier one, but a failure with no answer never
                    // replaces one that was answered. Attempts race, so the check and the write
                    // go together.
                    lock (lastGate)
                        if (transient.Answered || !last.Answered)
                        {
                            last = transient;
                        }
                    // Null tells ApiRace.First this URL did not win, so the race goes on with the
                    // others.
                    return null;
                }
                return outcome;
            }, ct);
            if (won is not null)
            {
                return won;
            }
        }
        return last;
    }

    /// A refusal is counted as delivery: there is nothing to retry.
    public async Task<bool> ReportTransports<N>(IReadOnlyList<N> networks, Func<N, HttpClient> clientFor, TransportReport report, CancellationToken ct)
    {
        var body = ApiJson.Encode(report);
        return await Anonymous(networks, clientFor, "transport report", url => {
            var request = new HttpRequestMessage(HttpMethod.Post, url.TrimEnd('/') + "/v1/telemetry/transports")
            { Content = new StringContent(body, System.Text.Encoding.UTF8, new MediaTypeHeaderValue("application/json")) };
            request.Headers.TryAddWithoutValidation(ClientHeaderName, clientHeader);
            return (request, (code, _, _) => code switch
            {
                204 => Task.FromResult<object?>(true),
                400 or 413 or 422 => ((Func<Task<object?>>)(() => { recordFailure($"transport report refused: HTTP {code}"); return Task.FromResult<object?>(true); }))(),
                _ => Task.FromResult<object?>(null),
            });
        }, ct) is true;
    }

    /// <summary>
    /// Only the one given network is tried. A 200 stops the race even when its body holds no valid
    /// tag, because the Tagged wrapper is not null; other statuses let the remaining URLs go on.
    /// </summary>
    public async Task<string?> NetworkTag<N>(N network, Func<N, HttpClient> clientFor, CancellationToken ct)
    {
        var tag = await Anonymous(new[] { network }, clientFor, "network tag", url =>
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url.TrimEnd('/') + "/v1/telemetry/network");
            request.Headers.TryAddWithoutValidation(ClientHeaderName, clientHeader);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return (request, async (code, content, c) =>
                code is 200 ? new Tagged(ParseNetworkTag(await content.ReadBounded(1024, c))) : null);
        }, ct);
        return (tag as Tagged)?.Tag;
    }

    /// <summary>
    /// Malformed JSON or a tag failing TransportMemory.ValidTag both give null.
    /// </summary>
    public static string? ParseNetworkTag(string body)
    {
        try
        {
            var tag = ApiJson.Decode<NetworkTagAnswer>(body).Tag;
            return tag is not null && TransportMemory.ValidTag(tag) ? tag : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Sends requests carrying no session id or token. Networks are tried in order, each racing the
    /// HTTPS URLs with ApiAttemptTimeoutMs per attempt, and the first non-null result from a read
    /// delegate is returned.
    /// </summary>
    async Task<object?> Anonymous<N>(IReadOnlyList<N> networks, Func<N, HttpClient> clientFor, string label, Func<string, (HttpRequestMessage, Func<int, HttpContent, CancellationToken, Task<object?>>)> build, CancellationToken ct)
    {
        var urls = apiUrls().Where(u => u.StartsWith("https://", StringComparison.Ordinal)).ToList();
        var s = settings();
        foreach (var network in networks)
        {
            var client = clientFor(network);
            var answer = await ApiRace.First(urls, s.ApiAttemptTimeoutMs, s.ApiStaggerMs, time, async (url, c) =>
            {
                var (request, read) = build(url);
                // Each attempt owns the request it built and disposes it when the attempt ends.
                using (request)
                try
                {
                    using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, c);
                    return await read((int)response.StatusCode, response.Content, c);
                }
                catch (Exception e) when (IsNetwork(e, c))
                {
                    recordFailure($"{label} {request.RequestUri!.Host}: {e.Message}");
                    return null;
                }
            }, ct);
            if (answer is not null)
            {
                return answer;
            }
        }
        return null;
    }

    /// <summary>
    /// An OperationCanceledException counts as a network failure only when the given token was not
    /// cancelled, such as an inner timeout; cancellation by that token is rethrown.
    /// </summary>
    static bool IsNetwork(Exception e, CancellationToken ct)
        => e is IOException or HttpRequestException or SocketException or System.Security.Authentication.AuthenticationException
           || e is OperationCanceledException && !ct.IsCancellationRequested;
}
