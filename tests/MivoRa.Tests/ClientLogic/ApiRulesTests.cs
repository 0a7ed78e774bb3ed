using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MivoRa.Client.Logic.Auth.Api;

namespace MivoRa.Tests.ClientLogic;

/// The rules every API call rests on: error bodies, unreachable verdicts, and the fallback across API URLs.
public class ApiRulesTests
{
    [Fact]
    public async Task ErrorBodiesAreReadOrMadeFromTheStatus()
    {
        HttpResponseMessage Answer(int status, string body)
        {
            HttpResponseMessage response = new((HttpStatusCode)status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            response.Headers.Add("X-Request-Id", "hdr");
            return response;
        }

        var refused = await ApiWire.ReadErrorAsync(Answer(429, """{"error":{"code":"rate_limited","message":"slow","resets_at":"2030-01-01T00:00:00Z"}}"""), default);
        Assert.Equal((HttpStatusCode.TooManyRequests, "rate_limited", "slow", "hdr"), (refused.Status, refused.Code, refused.Message, refused.RequestId));
        Assert.Equal(new DateTimeOffset(2030, 1, 1, 0, 0, 0, TimeSpan.Zero), refused.ResetsAt);
        Assert.Equal("body", (await ApiWire.ReadErrorAsync(Answer(400, """{"error":{"code":"x","request_id":"body"}}"""), default)).RequestId);
        foreach (string body in new[] { "<html>bad gateway</html>", """{"error":{"message":"no code"}}""", "" })
        {
            var made = await ApiWire.ReadErrorAsync(Answer(503, body), default);
            Assert.Equal(("", "HTTP 503", "hdr"), (made.Code, made.Message, made.RequestId));
        }
    }

    private sealed class Reference(Func<InternetReference> read) : IInternetReference
    {
        public int Reads;
        public InternetReference Read() { Reads++; return read(); }
    }

    [Fact]
    public void UnreachedVerdictsFollowTheNetworkTheReferenceAndTheCertificate()
    {
        bool online = true, idle = true;
        InternetReference answer = InternetReference.Failed;
        Reference reference = new(() => answer);
        ApiReach reach = new(() => online, () => idle, reference);
        Exception plain = new HttpRequestException("refused");
        Assert.Equal(NetworkVerdict.Offline, reach.Classify(plain).Verdict);
        answer = InternetReference.Works;
        Assert.Equal(NetworkVerdict.Blocked, reach.Classify(plain).Verdict);
        answer = InternetReference.Captive;
        Assert.Equal(NetworkVerdict.CaptivePortal, reach.Classify(plain).Verdict);
        idle = false; // a tunnel on the way: the reference is not asked
        int reads = reference.Reads;
        Assert.Equal(NetworkVerdict.Offline, reach.Classify(plain).Verdict);
        Assert.Equal(reads, reference.Reads);
        idle = true;
        online = false;
        Assert.Equal(NetworkVerdict.Offline, reach.Classify(plain).Verdict);
        answer = InternetReference.Failed;

        // A certificate refused for the host, then a TLS failure to it: an interception, offline or not.
        using ECDsa key = ECDsa.Create();
        DateTimeOffset now = DateTimeOffset.UtcNow;
        using var forged = new CertificateRequest("CN=Proxy CA", key, HashAlgorithmName.SHA256).CreateSelfSigned(now.AddDays(-1), now.AddDays(1));
        ApiReach.Observed("reach.test", forged, null, trusted: false);
        Exception tls = new HttpRequestException("tls", new AuthenticationException("refused"));
        ApiReach.Stamp(tls, new Uri("https://reach.test/v1/account"));
        var unreached = reach.Unreached(tls, "GET /v1/account");
        Assert.Equal((NetworkVerdict.Intercepted, "CN=Proxy CA", "reach.test"), (unreached.Reach.Verdict, unreached.Reach.Issuer, unreached.Reach.Host));
        Assert.Equal("Connection_Error_ApiIntercepted", ApiReach.MessageKey(new Exception("outer", unreached)));
        answer = InternetReference.Captive; // the portal is what put its certificate there
        Assert.Equal(NetworkVerdict.CaptivePortal, reach.Classify(tls).Verdict);
        Exception connect = new HttpRequestException("refused");
        ApiReach.Stamp(connect, new Uri("https://reach.test/"));
        answer = InternetReference.Failed;
        Assert.Equal(NetworkVerdict.Offline, reach.Classify(connect).Verdict); // no TLS failure, no interception

        // A chain that failed on its dates points at this machine's clock.
        using var lapsed = new CertificateRequest("CN=Lapsed", key, HashAlgorithmName.SHA256).CreateSelfSigned(now.AddDays(-9), now.AddDays(-8));
        using X509Chain chain = new();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(lapsed);
        chain.Build(lapsed);
        ApiReach.Observed("reach.test", lapsed, chain, trusted: false);
        Assert.Equal(NetworkVerdict.Clock, reach.Classify(tls).Verdict);
        ApiReach.Observed("reach.test", lapsed, chain, trusted: true);
        Assert.Equal(NetworkVerdict.Offline, reach.Classify(tls).Verdict);
    }

    private sealed class Hosts : HttpMessageHandler
    {
        public readonly Dictionary<string, Func<HttpResponseMessage>> Answers = new();
        public readonly List<string> Asked = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Asked.Add(request.RequestUri!.Host);
            return Task.FromResult(Answers[request.RequestUri.Host]());
        }
    }

    [Fact]
    public async Task RoutingMovesToTheNextUrlOnlyWhereSendingAgainIsSafe()
    {
        Hosts hosts = new();
        List<string> recovered = [];
        ApiRouting routing = new(_ => Task.FromResult<IReadOnlyList<string>>(["https://a.test/", "https://b.test"]),
            (route, failed, status, url) => recovered.Add($"{route} {failed} {status} {url}")) { InnerHandler = hosts };
        using HttpClient http = new(routing) { BaseAddress = ApiRouting.Base };
        Func<HttpResponseMessage> Throws(HttpRequestError error) => () => throw new HttpRequestException(error, "failed");
        Func<HttpResponseMessage> Status(HttpStatusCode status) => () => new HttpResponseMessage(status);
        async Task<HttpStatusCode> Send(HttpMethod method, bool series = false)
        {
            hosts.Asked.Clear();
            using HttpRequestMessage request = new(method, "v1/connections/7") { Content = method == HttpMethod.Post ? new StringContent("{}") : null };
            request.Options.Set(ApiTracingHandler.Series, series);
            return (await http.SendAsync(request)).StatusCode;
        }

        hosts.Answers["a.test"] = Throws(HttpRequestError.ConnectionError);
        hosts.Answers["b.test"] = Status(HttpStatusCode.OK);
        Assert.Equal(HttpStatusCode.OK, await Send(HttpMethod.Get));
        Assert.Equal(["a.test", "b.test"], hosts.Asked);
        await Send(HttpMethod.Get); // the one that answered goes first
        Assert.Equal(["b.test"], hosts.Asked);

        hosts.Answers["b.test"] = Status(HttpStatusCode.BadGateway);
        hosts.Answers["a.test"] = Status(HttpStatusCode.OK);
        Assert.Equal(HttpStatusCode.OK, await Send(HttpMethod.Get, series: true));
        Assert.Equal(["GET /v1/connections/{id} https://b.test 502 https://a.test/"], recovered);

        // A POST whose bytes may have left is not sent again; one that never left is.
        hosts.Answers["a.test"] = Throws(HttpRequestError.ResponseEnded);
        await Assert.ThrowsAsync<HttpRequestException>(() => Send(HttpMethod.Post));
        Assert.Equal(["a.test"], hosts.Asked);
        hosts.Answers["a.test"] = Throws(HttpRequestError.SecureConnectionError);
        Assert.Equal(HttpStatusCode.BadGateway, await Send(HttpMethod.Post)); // not replayable: a 502 is the answer
        Assert.Equal(["a.test", "b.test"], hosts.Asked);
    }
}
