using System.Net;
using System.Net.Sockets;
using System.Text;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using static MivoRa.Tests.Session.SessionData;

namespace MivoRa.Tests.Session;

public class BootstrapTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temp directory, removed in Dispose, so cache and floor files
    /// never pass between tests.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("manifest").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Every repository made here shares one cache path, so what one call writes the next one
    /// reads; a null seed means no shipped manifest.
    /// </summary>
    private BootstrapRepository Repository(string? seed, BootstrapFetch fetch, params string[] mirrors) =>
        new(() => Path.Combine(_dir, "manifest.json"), () => seed, new BootstrapConfig(Keys, "test", mirrors), fetch);

    /// <summary>
    /// Every fetch fails as a network error, so only the seed and the local files can answer.
    /// </summary>
    private static readonly BootstrapFetch Offline = (_, _, _) => throw new HttpRequestException("offline");

    /// The manifest admits only https API URLs; this loopback server speaks plain HTTP, so the
    /// test's client carries https requests to it as http.
    private sealed class PlainHttp() : DelegatingHandler(new SocketsHttpHandler())
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            // Only the scheme changes; host and port stay, so the request reaches the plain-HTTP
            // listener.
            request.RequestUri = new UriBuilder(request.RequestUri!) { Scheme = "http" }.Uri;
            return base.SendAsync(request, ct);
        }
    }

    [Fact]
    public async Task RefreshKeepsTheNewestValidManifestFromApiAndMirrorAndLoadLocalReadsItBack()
    {
        // Port 0 lets the system pick a free port, which is released at once so HttpListener can
        // claim it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var api = $"https://127.0.0.1:{port}/";
        // Generation 9 signed by a fresh key outside Keys: its signature fails, so it must not
        // win.
        var forged = Token(Sign(Manifest(9, api), new Ed25519PrivateKeyParameters(new SecureRandom())));
        var bodies = new Dictionary<string, string>
        {
            ["/v1/bootstrap"] = Json(3, api),
            // a DNS answer quoting a forged higher generation and a genuine lower one
            ["/mirror"] = $"{{\"Answer\":[{{\"data\":\"\\\"{forged}\\\"\"}},{{\"data\":\"{Token(Sign(Manifest(2, api)))}\"}}]}}",
        };
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // An unknown path gets an empty body.
                var body = Encoding.UTF8.GetBytes(bodies.GetValueOrDefault(context.Request.Url!.AbsolutePath, ""));
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        var fetch = BootstrapRepository.HttpFetch(new HttpClient(new PlainHttp()) { Timeout = TimeSpan.FromSeconds(10) });
        var mirror = $"http://127.0.0.1:{port}/mirror";

        // Seed 1, API 3, mirror forged 9 and genuine 2: the newest valid is 3, which LoadLocal
        // then reads back with every source offline.
        Assert.Equal(3, (await Repository(Json(1, api), fetch, mirror).Refresh(default)).Generation);
        Assert.Equal(3, (await Repository(Json(1, api), Offline).LoadLocal())!.Generation);

        // The mirror now answers in plain text with the token between words; its generation 5
        // beats the API's 3.
        bodies["/mirror"] = $"txt {Token(Sign(Manifest(5, api)))} end";
        Assert.Equal(5, (await Repository(Json(1, api), fetch, mirror).Refresh(default)).Generation);
        Assert.Equal(5, (await Repository(null, Offline).LoadLocal())!.Generation);

        // The floor outlives the cache: the seed's lower generation no longer plays.
        File.Delete(Path.Combine(_dir, "manifest.json"));
        // The floor file still holds 5, so seed generation 1 is refused and LoadLocal gives null.
        Assert.Null(await Repository(Json(1, api), Offline).LoadLocal());
        // Removing the floor as well leaves a fresh install.
        File.Delete(Path.Combine(_dir, "manifest.json.floor"));
        // With every source down the seed stands; with no seed there is nothing.
        Assert.Equal(1, (await Repository(Json(1, api), Offline).Refresh(default)).Generation);
        Assert.Null(await Repository(null, Offline).LoadLocal());
        // With neither seed nor source, Refresh throws rather than returning null.
        await Assert.ThrowsAsync<ManifestException>(() => Repository(null, Offline).Refresh(default));
        listener.Stop();
    }

    [Fact]
    public void OfferRefusesExpiredForeignAndOldManifests()
    {
        var repository = Repository(Json(4), Offline);
        // Issued 31 days ago with a 30-day lifetime, so expired even at the higher generation 7.
        Assert.Equal("manifest expired", Assert.Throws<ManifestException>(
            () => repository.Offer(ApiJson.Encode(Sign(Manifest(7, age: TimeSpan.FromDays(31)))))).Message);
        Assert.Equal("manifest is for another environment", Assert.Throws<ManifestException>(
            () => repository.Offer(ApiJson.Encode(Sign(Manifest(7, environment: "prod"))))).Message);
        // Offer answers false for a generation equal to the one held (4) and true for a higher one
        // (6).
        Assert.False(repository.Offer(Json(4)));
        Assert.True(repository.Offer(Json(6)));
    }

    [Fact]
    public async Task VouchedKeepsListedEndpointsAndTakesTheManifestResolvers()
    {
        var hy2 = new TransportEndpoint("h", "hysteria2", "hub.test", 443, "sni.test");
        var seed = ApiJson.Encode(Sign(Manifest(1, endpoints: [Reality("a"), hy2], dns: ["10.0.0.53"])));
        // "b" is not in the manifest and the port-444 copy differs by port; only the exact
        // Reality("a") survives, and the hysteria2 entry is dropped although both lists carry it.
        var answer = Config([Reality("b"), Reality("a"), Reality("a", 444), hy2]);

        var vouched = await Repository(seed, Offline).Vouched(answer, default);

        Assert.Equal([Reality("a")], vouched!.Endpoints);
        Assert.Equal(["10.0.0.53"], vouched.DnsServers);
        Assert.Null(await Repository(Json(1), Offline).Vouched(answer, default)); // names no resolvers
        // A fetch that times out is a failed fetch, not the caller's cancel: nothing held vouches.
        BootstrapFetch timedOut = (_, _, _) => throw new TaskCanceledException("timed out", new TimeoutException());
        Assert.Null(await Repository(null, timedOut, "https://mirror.test/").Vouched(answer, default));
    }

    [Fact]
    public void VerifierRefusesWhatIsNotAuthenticAndHighestKeepsTheFloorAndExpiry()
    {
        string Refused(SignedManifest s) => Assert.Throws<ManifestException>(() => ManifestVerifier.Acceptable(s, Keys, "test", Now)).Message;
        var good = Sign(Manifest(1));
        Assert.Equal("unknown manifest key", Refused(good with { KeyId = "k2" }));
        Assert.Equal("bad manifest signature", Refused(Sign(Manifest(1), new Ed25519PrivateKeyParameters(new SecureRandom()))));
        Assert.Equal("bad manifest signature", Refused(good with { Payload = Sign(Manifest(2)).Payload }));
        // A trailing space is refused: the payload must be exact standard base64, not merely
        // decodable.
        Assert.Equal("manifest is not standard base64", Refused(good with { Payload = good.Payload + " " }));
        Assert.Equal("manifest is for another environment", Refused(Sign(Manifest(1, environment: "prod"))));
        Assert.Equal("manifest API URL is not HTTPS", Refused(Sign(Manifest(1, api: "http://127.0.0.1/"))));
        // Just over 45 days is refused; the default 30 days passes.
        Assert.Equal("manifest lifetime too long", Refused(Sign(Manifest(1, days: 45.01))));
        // Issued 11 minutes ahead is refused and 9 minutes ahead accepted, so the allowed clock
        // skew lies between the two.
        Assert.Equal("manifest issued in the future", Refused(Sign(Manifest(1, age: -TimeSpan.FromMinutes(11)))));
        Assert.Equal(1, ManifestVerifier.Acceptable(Sign(Manifest(1, age: -TimeSpan.FromMinutes(9))), Keys, "test", Now).Generation);

        var expired = Manifest(5, age: TimeSpan.FromDays(31));
        BootstrapManifest[] all = [Manifest(2), Manifest(4), Manifest(4, api: "https://second/"), expired];
        // Expired generation 5 is skipped and the tie at 4 goes to the first listed; with current
        // set expiry is ignored and 5 wins.
        Assert.Same(all[1], ManifestVerifier.Highest(all, Now, 0, m => m));
        Assert.Same(expired, ManifestVerifier.Highest(all, Now, 0, m => m, current: true));
        // Floor 5 leaves nothing: 2 and 4 are below it and the 5 is expired.
        Assert.Null(ManifestVerifier.Highest(all, Now, 5, m => m));
        // At the exact ExpiresAt instant every manifest counts as expired.
        Assert.Null(ManifestVerifier.Highest(all, all[1].ExpiresAt, 0, m => m));
    }

    [Fact]
    public void TokensAreFoundInAnyTextAndBrokenOnesSkipped()
    {
        var one = Sign(Manifest(1));
        var two = Sign(Manifest(2));
        var t2 = Token(two);
        // quotes, backslashes, whitespace and short tags inside a token are skipped
        var wrapped = $"<p>{t2[..20]}<b>\\\"\n {t2[20..]}</p>";
        // Empty, too short and truncated tokens sit before the good ones; the expected result
        // keeps order and duplicates: one, two, one.
        var body = $"HVM1.. HVM1.AAAA. HVM1.{t2[5..15]}<unclosed {Token(one)} {wrapped} {Token(one)}";

        Assert.Equal([one, two, one], ManifestToken.Manifests(body, _ => true));
        Assert.Equal([two], ManifestToken.Manifests(body, s => s == two));
        // The API's JSON form yields its manifest as well as raw tokens do.
        Assert.Equal([two], BootstrapRepository.Manifests(ApiJson.Encode(two), _ => true));
        Assert.Empty(BootstrapRepository.Manifests("no token here", _ => true));
    }
}
