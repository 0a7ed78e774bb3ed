using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MivoRa.Configurations.Defaults;
using MivoRa.Observability;

namespace MivoRa.Tests.Infrastructure;

public class SettingsFilesTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("settings").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private string Write(string name, string text)
    {
        var path = Path.Combine(_root, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void EnvironmentFileIsReadEmptyWhenMissingAndRefusedWhenBroken()
    {
        // A missing file reads as empty rather than failing. Without a trust root there is no
        // custom certificate callback.
        var absent = ApiEnvironments.Read(Path.Combine(_root, "none.json"));
        Assert.Null(absent.SeedManifest);
        Assert.Empty(absent.ManifestPublicKeys);
        Assert.Empty(absent.BootstrapUrls);
        Assert.Null(ObservabilityConfig.Read(Path.Combine(_root, "none.json")).Dsn);
        Assert.Null(((SocketsHttpHandler)absent.CreateHandler()).SslOptions.RemoteCertificateValidationCallback);

        using var rootKey = ECDsa.Create();
        var rootRequest = new CertificateRequest("CN=Stand-in root", rootKey, HashAlgorithmName.SHA256);
        // Marked as a certificate authority so that it can sign the leaf.
        rootRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        // Valid from a day earlier, so small clock differences cannot make it not yet valid.
        using var root = rootRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        File.WriteAllText(Path.Combine(_root, "root.pem"), root.ExportCertificatePem());
        var path = Write("environment.json", """
            {"seed_manifest":"HVM1.seed","manifest_public_keys":{"k1":"AQID"},"manifest_environment":"local",
             "bootstrap_urls":["https://127.0.0.1:8443/"],"trust_root":"root.pem","sentry_dsn":"http://k@127.0.0.1:9/1"}
            """);
        var present = ApiEnvironments.Read(path);
        Assert.Equal("HVM1.seed", present.SeedManifest);
        Assert.Equal(new byte[] { 1, 2, 3 }, present.ManifestPublicKeys["k1"]);
        Assert.Equal("local", present.ManifestEnvironment);
        Assert.Equal(["https://127.0.0.1:8443/"], present.BootstrapUrls);
        Assert.Equal("http://k@127.0.0.1:9/1", ObservabilityConfig.Read(path).Dsn);

        // The extra root is trusted for a chain the system refuses, never for a wrong host name.
        var handler = (SocketsHttpHandler)present.CreateHandler();
        // Each call returns a new handler.
        Assert.NotSame(handler, present.CreateHandler());
        var trust = handler.SslOptions.RemoteCertificateValidationCallback!;
        using var leafKey = ECDsa.Create();
        using var leaf = new CertificateRequest("CN=127.0.0.1", leafKey, HashAlgorithmName.SHA256)
            .Create(root, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddHours(1), [1, 2, 3, 4]);
        // Same subject and key as the leaf, but self-signed, so it does not chain to the extra
        // root.
        using var stranger = new CertificateRequest("CN=127.0.0.1", leafKey, HashAlgorithmName.SHA256)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddHours(1));
        Assert.True(trust(this, leaf, null, SslPolicyErrors.RemoteCertificateChainErrors));
        Assert.False(trust(this, stranger, null, SslPolicyErrors.RemoteCertificateChainErrors));
        // A good chain does not excuse a name mismatch.
        Assert.False(trust(this, leaf, null, SslPolicyErrors.RemoteCertificateChainErrors | SslPolicyErrors.RemoteCertificateNameMismatch));

        // Bad base64 and cut-off JSON both raise InvalidDataException.
        var broken = Write("broken.json", """{"manifest_public_keys":{"k1":"not base64!"}}""");
        Assert.Throws<InvalidDataException>(() => ApiEnvironments.Read(broken));
        Assert.Throws<InvalidDataException>(() => ApiEnvironments.Read(Write("cut.json", "{\"seed")));
        Assert.Throws<InvalidDataException>(() => ObservabilityConfig.Read(Write("cut2.json", "{\"sentry_dsn")));
    }
}
