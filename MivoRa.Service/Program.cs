using MivoRa.Configurations.Contracts.Entities;
using MivoRa.Configurations.Defaults;
using MivoRa.IssueReporting.Static;
using MivoRa.Logging;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.Observability;
using MivoRa.Session.Bootstrap;
using MivoRa.Vpn.Common;
using System.ServiceProcess;

namespace MivoRa.Service;

public static class Program
{
    public static async Task<int> Main()
    {
        if (!OperatingSystem.IsWindows())
        {
            // The tunnel needs Windows (Wintun, WFP); here the stand-in tunnel example hosts the service (README).
            Console.Error.WriteLine("MivoRaService runs the tunnel on Windows only.");
            return 1;
        }
        IssueReportingInitializer.Run(ProcessKind.Service);

        string release = AppContext.BaseDirectory;
        string state = Path.GetDirectoryName(DefaultConfiguration.ServiceSettingsFilePath)!;
        ApiEnvironment environment = ApiEnvironments.Current;
        Version version = typeof(Program).Assembly.GetName().Version ?? new Version(0, 0, 0, 0);
        string log = ServiceHost.LogFile;
        StructuredLogger logger = new(new LoggerConfiguration(log));
        using WindowsVpnConnection connection = TunnelComposition.Create(release, Path.Combine(release, "wintun.dll"), state,
            Environment.ProcessPath!, new BootstrapConfig(environment.ManifestPublicKeys, environment.ManifestEnvironment, environment.BootstrapUrls),
            environment.SeedManifest, environment.CreateHandler, null, version,
            (line, failure) => { if (failure) logger.Error<AppLog>(line); else logger.Info<AppLog>(line); });

        TaskCompletionSource stopped = new();
        TaskCompletionSource finished = new();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.TrySetResult(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.TrySetResult();
        // Started by the service manager, the service answers it on a thread of its own; its stop
        // ends the service as Ctrl+C does.
        if (!Environment.UserInteractive)
            new Thread(() => ServiceBase.Run(new ServiceControl(stopped, finished.Task))).Start();
        await using (await ServiceHost.StartAsync(connection, ServiceHost.Endpoint, log))
            await stopped.Task;
        await connection.DisconnectAsync();
        finished.TrySetResult();
        return 0;
    }

    /// <summary>"MivoRa Service" as the service manager runs it; a stop returns once the tunnel is down.</summary>
    private sealed class ServiceControl(TaskCompletionSource stop, Task finished) : ServiceBase
    {
        protected override void OnStop()
        {
            stop.TrySetResult();
            finished.Wait();
        }
    }
}
