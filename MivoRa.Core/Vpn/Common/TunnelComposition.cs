/*
 * Builds a Windows VPN connection in a fixed order. It creates the state directory, builds the OS
 * layer and prepares its adapter, then sets up a bootstrap repository that keeps its manifest in
 * that directory. The OS layer, firewall, clock and trust roots then go into one SessionParts,
 * which every TunnelSession the connection creates shares. Both log paths add the client header to
 * each line.
 */
using System.Net.Http;
using System.Runtime.Versioning;
using MivoRa.Common.Core;
using MivoRa.Firewall;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;
using MivoRa.Tunnel.Windows;
using MivoRa.Tunnel.Windows.Native;

namespace MivoRa.Vpn.Common;

public static class TunnelComposition
{
    /// <summary>
    /// Used as the request timeout of the bootstrap HttpClient built in Create.
    /// </summary>
    private static readonly TimeSpan _bootstrapTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Builds the real session over the driver, Wintun and a firewall, from the release directory
    /// and the state the Windows contract hands down.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static WindowsVpnConnection Create(string versionDirectory, string wintunPath, string stateDirectory, string executablePath, BootstrapConfig bootstrap, string? seedManifest, Func<HttpMessageHandler> createHandler, string? trustRootsPath, Version version, Action<string, bool> log, Func<string, string>? failureId = null)
    {
        // Created first because the OS layer and the manifest path both use this directory.
        Directory.CreateDirectory(stateDirectory);
        var clientHeader = ClientHeader(version);

        var os = WindowsOs.Create(versionDirectory, wintunPath, stateDirectory, (line, failure) => log(line + " [" + clientHeader + "]", failure));
        os.Adapter.Prepare();

        var repository = new BootstrapRepository(
            () => Path.Combine(stateDirectory, "manifest.json"), () => seedManifest,
            bootstrap, BootstrapRepository.HttpFetch(new HttpClient(createHandler()) { Timeout = _bootstrapTimeout }));

        // With no path, no trust roots are passed; otherwise the file's whole text is the single
        // entry.
        var trust = trustRootsPath is null ? [] : new[] { File.ReadAllText(trustRootsPath) };

        // The links factory casts each new handler to SocketsHttpHandler, so createHandler must
        // return that type or the cast throws.
        var parts = new SessionParts(
            os, new WfpFirewall(), new TickTime(), stateDirectory, repository, trust, executablePath,
            context => new LiveLinks(context, os.Physical, clientHeader, () => (SocketsHttpHandler)createHandler()),
            (line, failure) => log(line + " [" + clientHeader + "]", failure));

        return new WindowsVpnConnection(
            (request, publish) => new TunnelSession(request, parts, publish),
            WindowsVpnConnection.SystemNetworkChanges,
            failureId);
    }

    public static string ClientHeader(Version version)
    {
        // Unset Version parts are -1 and are clamped to 0, so new Version(1, 2) gives
        // "windows/1.2.0 (0)".
        return $"windows/{version.Major}.{Math.Max(version.Minor, 0)}.{Math.Max(version.Build, 0)} ({Math.Max(version.Revision, 0)})";
    }
}
