using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using MivoRa.Configurations.Contracts.Entities;

namespace MivoRa.Configurations.Defaults;

/// <summary>
/// The API environment comes from <c>environment.json</c> beside the program, written by whoever
/// deploys it (the stand-in server writes one naming itself). No address or key is built in:
/// without the file there is no seed, no key and no URL.
/// </summary>
public static class ApiEnvironments
{
    public static string FilePath => Path.Combine(AppContext.BaseDirectory, "environment.json");

    private static readonly Lazy<ApiEnvironment> _current = new(() => Read(FilePath));

    public static ApiEnvironment Current => _current.Value;

    /// <summary>
    /// A file that is there but cannot be read as settings throws, naming the file: it is the
    /// deployer's mistake, not a reason to run against nothing.
    /// </summary>
    public static ApiEnvironment Read(string path)
    {
        if (!File.Exists(path))
        {
            return new ApiEnvironment(null, new Dictionary<string, byte[]>(), "", [], null);
        }

        Settings settings;
        try
        {
            settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(path))
                ?? throw new JsonException("the file holds null");
        }
        catch (Exception e) when (e is JsonException or FormatException)
        {
            throw new InvalidDataException($"{path} is not a valid environment file: {e.Message}", e);
        }

        // A relative certificate path is taken from the settings file's folder.
        X509Certificate2? root = settings.TrustRoot is null
            ? null
            : X509CertificateLoader.LoadCertificateFromFile(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path))!, settings.TrustRoot));
        return new ApiEnvironment(settings.SeedManifest, settings.ManifestPublicKeys ?? new Dictionary<string, byte[]>(),
            settings.ManifestEnvironment ?? "", settings.BootstrapUrls ?? [], root);
    }

    /// <summary>One text setting of the file (another program's, beside the API's); null without the file or the key.</summary>
    public static string? Setting(string path, string key)
    {
        try
        {
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path))?[key]?.GetValue<string>() : null;
        }
        catch (Exception e) when (e is JsonException or InvalidOperationException)
        {
            throw new InvalidDataException($"{path} is not a valid environment file: {e.Message}", e);
        }
    }

    /// <param name="ManifestPublicKeys">Key id to the raw Ed25519 public key, in base64.</param>
    /// <param name="TrustRoot">A root certificate file (PEM or DER) the API's HTTPS may chain to.</param>
    private sealed record Settings(
        [property: JsonPropertyName("seed_manifest")] string? SeedManifest,
        [property: JsonPropertyName("manifest_public_keys")] Dictionary<string, byte[]>? ManifestPublicKeys,
        [property: JsonPropertyName("manifest_environment")] string? ManifestEnvironment,
        [property: JsonPropertyName("bootstrap_urls")] string[]? BootstrapUrls,
        [property: JsonPropertyName("trust_root")] string? TrustRoot);
}
