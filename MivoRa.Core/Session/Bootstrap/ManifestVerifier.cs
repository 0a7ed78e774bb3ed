using System.Text.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace MivoRa.Session.Bootstrap;

/// <summary>Why a signed manifest was rejected.</summary>
public sealed class ManifestException(string message) : Exception(message);

/// <summary>Verifies manifests in the portable protocol format: standard base64 with padding; Ed25519 signed over the decoded payload bytes.</summary>
public static class ManifestVerifier
{
    const int MaxPayloadBytes = 65_536;
    public static readonly TimeSpan MaxLifetime = TimeSpan.FromDays(45);
    public static readonly TimeSpan MaxIssueSkew = TimeSpan.FromMinutes(10);

    /// <summary>The candidate with the highest generation at or above <paramref name="floor"/> that has not expired at <paramref name="now"/> — or, with <paramref name="current"/>, whether it has expired or not; null when there is none.
    /// The candidates are already authenticated, so no signature check happens here.</summary>
    public static T? Highest<T>(IEnumerable<T> candidates, DateTimeOffset now, long floor, Func<T, BootstrapManifest> manifest, bool current = false) where T : class
    {
        T? best = null;
        foreach (var candidate in candidates)
        {
            var m = manifest(candidate);
            // Below floor a candidate is ignored even if unexpired, so an older generation can
            // never win.
            if (m.Generation < floor) continue;
            // Expiry is exclusive: at exactly ExpiresAt the candidate is skipped.
            if (!current && now >= m.ExpiresAt) continue;
            // Strictly greater, so among equal generations the first one seen is kept.
            if (best is null || m.Generation > manifest(best).Generation)
                best = candidate;
        }
        return best;
    }

    /// <summary>An authentic manifest not stamped more than MaxIssueSkew after <paramref name="now"/>. Expiry is left to the caller.</summary>
    public static BootstrapManifest Acceptable(SignedManifest signed, IReadOnlyDictionary<string, byte[]> keys, string environment, DateTimeOffset now)
    {
        var manifest = Authentic(signed, keys, environment);
        // With now at 12:00, an IssuedAt of 12:10 passes, and 12:10:01 is rejected.
        if (manifest.IssuedAt > now + MaxIssueSkew)
            throw new ManifestException("manifest issued in the future");
        return manifest;
    }

    /// <summary>Checks the key, the signature and the payload's schema, environment, lifetime and API URLs. Whether the manifest is still within its window is the caller's own check.</summary>
    public static BootstrapManifest Authentic(
        SignedManifest signed,
        IReadOnlyDictionary<string, byte[]> keys,
        string environment)
    {
        // The key is looked up first, so an unknown key ID is rejected before any decoding.
        if (!keys.TryGetValue(signed.KeyId, out var publicKey))
            throw new ManifestException("unknown manifest key");

        var payload = Decode(signed.Payload);
        var signature = Decode(signed.Signature);
        // Measured on decoded bytes, before signature verification and JSON parsing.
        if (payload.Length > MaxPayloadBytes)
            throw new ManifestException("manifest payload too large");
        // Ed25519 signatures are 64 bytes and public keys 32. A key of another length is reported
        // as a malformed signature too.
        if (signature.Length != 64 || publicKey.Length != 32)
            throw new ManifestException("malformed manifest signature");

        var verifier = new Ed25519Signer();
        verifier.Init(false, new Ed25519PublicKeyParameters(publicKey, 0));
        // The signature covers the decoded payload bytes, not the base64 text.
        verifier.BlockUpdate(payload, 0, payload.Length);
        if (!verifier.VerifySignature(signature))
            throw new ManifestException("bad manifest signature");

        BootstrapManifest manifest;
        try
        {
            manifest = ApiJson.Decode<BootstrapManifest>(System.Text.Encoding.UTF8.GetString(payload));
        }
        catch (JsonException)
        {
            throw new ManifestException("malformed manifest payload");
        }
        if (manifest.SchemaVersion != 1)
            throw new ManifestException("unsupported manifest schema");
        if (manifest.Environment != environment)
            throw new ManifestException("manifest is for another environment");
        // Lifetime counts from IssuedAt, not from now.
        if (manifest.ExpiresAt - manifest.IssuedAt > MaxLifetime)
            throw new ManifestException("manifest lifetime too long");
        if (manifest.ApiUrls.Count == 0)
            throw new ManifestException("manifest has no API URLs");
        // Every URL must pass, not just one.
        if (!manifest.ApiUrls.All(IsHttps))
            throw new ManifestException("manifest API URL is not HTTPS");
        return manifest;
    }

    /// <summary>Whether an API URL is HTTPS with a host.</summary>
    public static bool IsHttps(string url)
        => url.StartsWith("https:", StringComparison.Ordinal)
            && Uri.TryCreate(url, UriKind.Absolute, out var parsed)
            && !string.IsNullOrEmpty(parsed.Host);

    static byte[] Decode(string value)
        // Standard base64 WITH padding, strictly: Convert.FromBase64String alone would tolerate whitespace.
        => Base64Strict.Decode(value, urlSafe: false) ?? throw new ManifestException("manifest is not standard base64");
}
