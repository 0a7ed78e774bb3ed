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
    /// <summary>
    /// One fresh key per run, published only as "k1", so a signature by any other key fails.
    /// </summary>
    public static readonly Ed25519PrivateKeyParameters Key = new(new SecureRandom());
    public static readonly Dictionary<string, byte[]> Keys = new() { ["k1"] = Key.GeneratePublicKey().GetEncoded() };
    /// <summary>
    /// Read once, so every manifest and check in a run share one instant.
    /// </summary>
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
        // The deflate stream must be disposed before raw.ToArray so its last block is flushed.
        using (var deflate = new DeflateStream(raw, CompressionLevel.Optimal))
            deflate.Write([.. Encoding.UTF8.GetBytes($"{s.KeyId}\n{s.Signature}\n"), .. Convert.FromBase64String(s.Payload)]);
        // Base64url without padding: "=" trimmed, "+" becomes "-", "/" becomes "_".
        return "HVM1." + Convert.ToBase64String(raw.ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".";
    }

    public static TransportEndpoint Reality(string id, int port = 443) =>
        new(id, "reality", "hub.test", port, "sni.test", serverPublicKey: new string('A', 43));

    public static TunnelConfiguration Config(ValueList<TransportEndpoint> endpoints, ValueList<string>? dns = null) =>
        new(1, "s1", Now.AddHours(1), "de", Guid.NewGuid().ToString(), endpoints, dns ?? ["8.8.8.8"], 1400, false, "renew");

    public static TransportSelection Selection() => StandIns.Api.ApiState.LoopbackSelection();
}
