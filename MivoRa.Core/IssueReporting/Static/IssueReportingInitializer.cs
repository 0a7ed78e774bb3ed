using System;
using System.IO;
using System.Linq;
using MivoRa.Configurations.Defaults;
using MivoRa.Observability;
using MivoRa.Session.Bootstrap;

namespace MivoRa.IssueReporting.Static;

/// <summary>
///     Starts a process's own logging and crash reporting, for either the client or the service.
/// </summary>
/// <remarks>
///     The one difference between client and service is the log folder and the manifest file.
/// </remarks>
public static class IssueReportingInitializer
{
    /// <summary>
    ///     The process's logging and crash reporting for this run: its log folder is created and
    ///     reporting is started. Its API address is read from the locally stored manifest.
    /// </summary>
    public static void Run(ProcessKind process)
    {
        var isService       = process == ProcessKind.Service;
        string folder       = isService ? DefaultConfiguration.ServiceLogsFolder : DefaultConfiguration.ClientLogsFolder;
        // The service keeps its manifest beside its settings file, the client in its storage
        // folder.
        string manifestFile = isService
            ? Path.Combine(Path.GetDirectoryName(DefaultConfiguration.ServiceSettingsFilePath)!, "manifest.json")
            : Path.Combine(DefaultConfiguration.StorageFolder, "manifest.json");
        // Created before Restrict and Start, which both need the folder to exist; an existing
        // folder is left as it is.
        Directory.CreateDirectory(folder);

        // On Windows, access to the log folder is restricted.
        if (OperatingSystem.IsWindows())
        {
            LocalLog.Restrict(folder);
        }

        Reporting.Start(
            process,
            ObservabilityConfig.Current,
            ApiUrl(manifestFile),
            AppVersion.Of(typeof(IssueReportingInitializer).Assembly.GetName().Version ?? new Version(0, 0, 0, 0)),
            ObservabilityConfig.Environment,
            Path.Combine(folder, "sentry"));
    }

    /// <summary>
    ///     The first API address of the locally stored or seed manifest, or null. Nothing is
    ///     downloaded here.
    /// </summary>
    private static string? ApiUrl(string manifestFile)
    {
        try
        {
            var environment = ApiEnvironments.Current;
            // Blocks on the async load because Run is synchronous and runs at start-up before
            // reporting exists.
            var manifest    = new BootstrapRepository(
                () => manifestFile,
                () => environment.SeedManifest,
                new BootstrapConfig(environment.ManifestPublicKeys, environment.ManifestEnvironment,
                    environment.BootstrapUrls),
                (_, _, _) => throw new InvalidOperationException("no download at start-up")).LoadLocal().GetAwaiter().GetResult();
            // A null manifest or an empty address list yields null, and reporting still starts
            // without an API address.
            return manifest?.ApiUrls.FirstOrDefault();
        }
        catch (Exception)
        {
            // A manifest that cannot be loaded is not a reason to refuse to start reporting.
            return null;
        }
    }
}
