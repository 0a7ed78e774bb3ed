using System.Text.Json;
using Autofac;
using MivoRa.Client.EventMessaging.Installers;
using MivoRa.Client.Files.Installers;
using MivoRa.Client.Logic.Updates;
using MivoRa.Client.Logic.Updates.Installers;
using MivoRa.Client.Settings.Installers;
using MivoRa.Client.UnsecureWifiDetection;
using MivoRa.Client.UnsecureWifiDetection.Installers;
using MivoRa.Configurations.Installers;
using MivoRa.EntityMapping.Installers;
using MivoRa.IssueReporting.Installers;
using MivoRa.Logging.Installers;
using MivoRa.OperatingSystems.Antiviruses.Installers;
using MivoRa.OperatingSystems.Network.Installers;
using MivoRa.OperatingSystems.Processes.Installers;
using MivoRa.OperatingSystems.Services.Contracts;
using MivoRa.OperatingSystems.Services.Installers;
using MivoRa.OperatingSystems.TaskScheduling.Contracts;
using MivoRa.OperatingSystems.TaskScheduling.Installers;

namespace MivoRa.Tests.Updates;

public class ModulesTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("modules").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private IContainer Build(params Autofac.Module[] modules)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<LoggingModule>();
        builder.RegisterModule<ConfigurationsModule>();
        builder.RegisterLoggerConfiguration(_ => Path.Combine(_root, "service.log"));
        foreach (var module in modules)
        {
            builder.RegisterModule(module);
        }

        return builder.Build();
    }

    [Fact]
    public void BootTaskIsNotCreatedOffWindowsAndTheFailureIsLogged()
    {
        using var container = Build(new TaskSchedulingModule());

        Assert.False(container.Resolve<ITaskScheduler>().Create("MivoRa Service", "/usr/bin/true", "--boot"));
        var entry = JsonDocument.Parse(Assert.Single(File.ReadAllLines(Path.Combine(_root, "service.log")))).RootElement;
        Assert.Equal(("Error", "OperatingSystemLog", "Exception thrown when creating a scheduled task."),
            (entry.GetProperty("level").GetString(), entry.GetProperty("category").GetString(),
                entry.GetProperty("message").GetString()));
    }

    [Fact]
    public void ThisIssuesModulesBuildBesideTheInfrastructureAndResolve()
    {
        using var container = Build(new EventMessagingModule(), new SettingsModule(), new NetworkModule(),
            new IssueReportingModule(), new UpdatesLogicModule(), new ProcessesModule(), new AntivirusesModule(),
            new ClientFilesModule(), new PowerEventsModule(), new TaskSchedulingModule(),
            new UnsecureWifiDetectionModule(), new EntityMappingModule(), new ServicesModule());

        Assert.Same(container.Resolve<IServiceFactory>(), container.Resolve<IServiceFactory>());
        Assert.NotNull(container.Resolve<ITaskScheduler>());
        // The auto-activated ones were built with the container; they serve no interface yet.
        var limits = container.ComponentRegistry.Registrations.Select(r => r.Activator.LimitType).ToList();
        Assert.Contains(typeof(UpdatesManager), limits);
        Assert.Contains(typeof(NetworkClient), limits);
    }
}
