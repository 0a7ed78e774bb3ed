// Stands in for the product's API server: HTTPS on 127.0.0.1 with a certificate chain it makes at
// start, and the signed bootstrap manifest under an Ed25519 key it makes at start. Each area of the
// API maps its routes in its own file; further areas are added in Map. It hosts the hub (an entry per
// listed endpoint), the exit and the trace page for the sessions it issues, and their renew/telemetry routes.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MivoRa.Session;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace MivoRa.StandIns.Api;

public sealed class ApiServer(ApiState state, Action<string> log) : IAsyncDisposable
{
    public const string KeyId = "standin-1";
    public const string Environment = "standin";

    private readonly Ed25519PrivateKeyParameters _manifestKey = new(new SecureRandom());
    private readonly (X509Certificate2 Root, X509Certificate2 Leaf) _certificates = MakeCertificates();
    private WebApplication? _app;
    private readonly HubStandIn _hub = new(state.Leases);
    private bool _entries;

    /// <summary>The exit trace page the catalog's tunnel settings name.</summary>
    public TracePageStandIn Trace { get; } = new(state.Leases);

    public ApiState State => state;

    /// <summary>Where the server prints what a person reads instead of a mail.</summary>
    public Action<string> Log => log;

    public int Port { get; private set; }

    public string Url => $"https://127.0.0.1:{Port}/";

    /// <summary>Starts listening: on <paramref name="port"/> the first time (0 picks one), on the same port after a stop.</summary>
    public async Task StartAsync(int port = 0)
    {
        // Each listed endpoint is served by a hub entry of its kind, opened once.
        lock (state.Gate)
            if (!_entries && (_entries = true))
                foreach (string country in state.Endpoints.Keys)
                    state.Endpoints[country] = [.. state.Endpoints[country].Select(e => e with { Port = _hub.Open(e.Kind) })];
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrelHttpsConfiguration();
        builder.WebHost.ConfigureKestrel(kestrel =>
            kestrel.Listen(IPAddress.Loopback, Port != 0 ? Port : port, listen => listen.UseHttps(_certificates.Leaf)));
        WebApplication app = builder.Build();
        Map(app);
        await app.StartAsync();
        string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Port = new Uri(address).Port;
        _app = app;
    }

    public async Task StopAsync()
    {
        if (Interlocked.Exchange(ref _app, null) is { } app)
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }

    public async ValueTask DisposeAsync()
    {
        await StopAsync();
        _hub.Dispose();
        Trace.Dispose();
    }

    private void Map(WebApplication app)
    {
        app.MapGet("v1/bootstrap", () => Results.Text(ApiJson.Encode(SignedManifest()), "application/json"));
        AuthEndpoints.Map(app, this);
        AccountEndpoints.Map(app, this);
        ConnectionEndpoints.Map(app, this);
        HubRoutes.Map(app, state.Leases, () => state.LeaseLifetime);
    }

    /// <summary>The manifest as it stands now: this server's URL, every listed endpoint, its resolvers.</summary>
    public SignedManifest SignedManifest()
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        BootstrapManifest manifest;
        lock (state.Gate)
            manifest = new(1, 1, now.AddMinutes(-1), now.AddDays(30), [Url],
                state.Endpoints.Values.SelectMany(e => e).ToValueList(), dnsServers: state.DnsServers, environment: Environment);
        byte[] payload = Encoding.UTF8.GetBytes(ApiJson.Encode(manifest));
        Ed25519Signer signer = new();
        signer.Init(true, _manifestKey);
        signer.BlockUpdate(payload, 0, payload.Length);
        return new(KeyId, Convert.ToBase64String(payload), Convert.ToBase64String(signer.GenerateSignature()));
    }

    /// <summary>
    /// Writes the client's settings file naming this server — seed manifest, manifest key,
    /// bootstrap URL — and the root certificate it trusts, into <paramref name="folder"/>.
    /// </summary>
    public string WriteEnvironment(string folder)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "standin-root.cer"), _certificates.Root.RawData);
        string path = Path.Combine(folder, "environment.json");
        File.WriteAllText(path, JsonSerializer.Serialize(new Dictionary<string, object>
        {
            ["seed_manifest"] = ApiJson.Encode(SignedManifest()),
            ["manifest_public_keys"] = new Dictionary<string, byte[]> { [KeyId] = _manifestKey.GeneratePublicKey().GetEncoded() },
            ["manifest_environment"] = Environment,
            ["bootstrap_urls"] = new[] { Url },
            ["trust_root"] = "standin-root.cer",
            // The client and the service's host beside this file meet on this socket (ServiceEndpoint).
            ["service_socket"] = Path.Combine(Path.GetFullPath(folder), "MivoRaService.sock"),
        }));
        return path;
    }

    /// <summary>A root made here and a server certificate for 127.0.0.1 issued by it.</summary>
    private static (X509Certificate2, X509Certificate2) MakeCertificates()
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        using ECDsa rootKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        CertificateRequest rootRequest = new("CN=MivoRa stand-in root", rootKey, HashAlgorithmName.SHA256);
        rootRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        rootRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        rootRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(rootRequest.PublicKey, false));
        using X509Certificate2 root = rootRequest.CreateSelfSigned(now.AddDays(-1), now.AddYears(1));

        using ECDsa leafKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        CertificateRequest leafRequest = new("CN=127.0.0.1", leafKey, HashAlgorithmName.SHA256);
        SubjectAlternativeNameBuilder names = new();
        names.AddIpAddress(IPAddress.Loopback);
        leafRequest.CertificateExtensions.Add(names.Build());
        leafRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        leafRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
        leafRequest.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        leafRequest.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(root, true, false));
        using X509Certificate2 leaf = leafRequest.Create(root, now.AddDays(-1), now.AddDays(90), RandomNumberGenerator.GetBytes(16));
        using X509Certificate2 withKey = leaf.CopyWithPrivateKey(leafKey);
        return (X509CertificateLoader.LoadCertificate(root.RawData), X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pfx), null));
    }
}
