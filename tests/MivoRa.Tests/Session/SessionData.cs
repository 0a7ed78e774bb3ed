using System.IO.Compression;
using System.Text;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace MivoRa.Tests.Session;

/// Ed25519 keys, signed manifests in the wire format, and valid server parameters, made here.
static class SessionData
{
    public static readonly Ed25519PrivateKeyParameters Key = new(new SecureRandom());
    public static readonly Dictionary<string, byte[]> Keys = new() { ["k1"] = Key.GeneratePublicKey().GetEncoded() };
    public static readonly DateTimeOffset Now = DateTimeOffset.UtcNow;

    public static BootstrapManifest Manifest(long generation, string api = "https://127.0.0.1:1/", string environment = "test",
        TimeSpan age = default, double days = 30, ValueList<TransportEndpoint>? endpoints = null, ValueList<string>? dns = null)
        => new(1, generation, Now - age, Now - age + TimeSpan.FromDays(days), [api], endpoints, null, null, dns, environment);

    public static SignedManifest Sign(BootstrapManifest manifest, Ed25519PrivateKeyParameters? key = null)
    {
        var payload = Encoding.UTF8.GetBytes(ApiJson.Encode(manifest));
        var signer = new Ed25519Signer();
        signer.Init(true, key ?? Key);
        signer.BlockUpdate(payload, 0, payload.Length);
        return new("k1", Convert.ToBase64String(payload), Convert.ToBase64String(signer.GenerateSignature()));
    }

    public static string Json(long generation, string api = "https://127.0.0.1:1/") => ApiJson.Encode(Sign(Manifest(generation, api)));

    /// "HVM1." + base64url(deflate(key id \n signature \n payload bytes)) + "."
    public static string Token(SignedManifest s)
    {
        var raw = new MemoryStream();
        using (var deflate = new DeflateStream(raw, CompressionLevel.Optimal))
            deflate.Write([.. Encoding.UTF8.GetBytes($"{s.KeyId}\n{s.Signature}\n"), .. Convert.FromBase64String(s.Payload)]);
        return "HVM1." + Convert.ToBase64String(raw.ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".";
    }

    public static TransportEndpoint Reality(string id, int port = 443) =>
        new(id, "reality", "hub.test", port, "sni.test", serverPublicKey: new string('A', 43));

    public static TunnelConfiguration Config(ValueList<TransportEndpoint> endpoints, ValueList<string>? dns = null) =>
        new(1, "s1", Now.AddHours(1), "de", Guid.NewGuid().ToString(), endpoints, dns ?? ["8.8.8.8"], 1400, false, "renew");

    public static TransportSelection Selection() => new()
    {
        RaceStaggerMs = 10, RaceConcurrency = 3, MaxCandidates = 3, ChallengeTimeoutMs = 1000, RaceTimeoutMs = 3000,
        RaceRetryWaitsMs = [1000], GiveUpMs = 3000, GraceMs = 600, GracePendingBestMs = 1000, SessionNotReadyMs = 1000,
        LivenessIntervalMs = 1000, LivenessSkipBytes = 0, ActiveChallengeTimeoutMs = 1000, StallWindowMs = 1000,
        StallTxBytes = 1, StallRxBytes = 0, EgressIntervalMs = 10000, ReconnectNoticeMs = 1000,
        StandbyIntervalUnmeteredMs = 60000, StandbyIntervalMeteredMs = 60000, BulkBytesUnmetered = 2, BulkBytesMetered = 1,
        BulkTimeLimitMs = 1000, SampleMaxAgeMs = 60000, FastKbps = 1000, RttAlpha = 1, GoodputAlpha = 1,
        UpgradeGoodputRatio = 2, UpgradeRttRatio = 1, UpgradeRttMinGainMs = 0, UpgradeGoodputMinGainKbps = 0,
        UpgradeCooldownMs = 0, NetworksMax = 1, NetworkTtlMs = 3600000, Hy2HopIntervalMinMs = 5000,
        Hy2HopIntervalMaxMs = 5000, Hy2KeepAliveMs = 2000, Hy2IdleTimeoutActiveMs = 4000, Hy2IdleTimeoutStandbyMs = 4000,
        Hy2StreamWindowBytes = 16384, Hy2StreamWindowMaxBytes = 16384, Hy2ConnWindowBytes = 16384,
        Hy2ConnWindowMaxBytes = 16384, HubChallengeBudget = 1, HubChallengeWindowMs = 60000, RecoveryRenewAfterMs = 1000,
        RecoveryRenewSpacingMs = 1000, RecoveryBackoffMinMs = 100, RecoveryBackoffMaxMs = 1000, DirectRetryWaitsMs = [1000],
        ReportMaxRows = 1, ReportJitterMs = 60000,
    };
}
