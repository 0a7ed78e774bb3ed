using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace MivoRa.Configurations.Contracts.Entities;

/// <summary>
/// Where the API is found and how its signed manifest is checked: the seed manifest, the keys
/// and environment it must be signed with, the bootstrap URLs, and the HTTP handler to reach them.
/// </summary>
public sealed class ApiEnvironment(
    string? seedManifest,
    IReadOnlyDictionary<string, byte[]> manifestPublicKeys,
    string manifestEnvironment,
    IReadOnlyList<string> bootstrapUrls,
    X509Certificate2? trustRoot)
{
    public string? SeedManifest => seedManifest;

    public IReadOnlyDictionary<string, byte[]> ManifestPublicKeys => manifestPublicKeys;

    public string ManifestEnvironment => manifestEnvironment;

    public IReadOnlyList<string> BootstrapUrls => bootstrapUrls;

    /// <summary>
    /// A new handler on each call, since callers dispose theirs or change its options.
    /// </summary>
    public HttpMessageHandler CreateHandler()
    {
        var handler = new SocketsHttpHandler();
        if (trustRoot is not null)
        {
            // Only a chain the system does not trust may be taken on the extra root; a wrong
            // host name is refused either way.
            handler.SslOptions.RemoteCertificateValidationCallback = (_, certificate, _, errors) =>
                errors == SslPolicyErrors.None
                || (errors == SslPolicyErrors.RemoteCertificateChainErrors && certificate is not null && Chained(certificate));
        }

        return handler;
    }

    private bool Chained(X509Certificate certificate)
    {
        using var chain = new X509Chain();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        chain.ChainPolicy.CustomTrustStore.Add(trustRoot!);
        using var leaf = new X509Certificate2(certificate);
        return chain.Build(leaf);
    }
}
