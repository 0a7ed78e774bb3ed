using Autofac;
using MivoRa.Client.EventMessaging.Installers;
using MivoRa.Client.Files.Installers;
using MivoRa.Client.Logic.Auth.Installers;
using MivoRa.Client.Logic.Searches.Installers;
using MivoRa.Client.Logic.Servers;
using MivoRa.Client.Logic.Services.Installers;
using MivoRa.Client.Logic.Updates.Installers;
using MivoRa.Client.Settings.Installers;
using MivoRa.Client.UnsecureWifiDetection.Installers;
using MivoRa.Configurations.Installers;
using MivoRa.IssueReporting.Installers;
using MivoRa.Logging.Installers;
using MivoRa.OperatingSystems.Network.Installers;

namespace MivoRa.Client;

/// <summary>
/// The client's container: the modules the client loads and what the client registers itself.
/// </summary>
public static class ClientContainer
{
    /// <param name="register">The app's own registrations (its views, its localization), made last,
    /// so they win over a module's.</param>
    public static IContainer Build(Action<ContainerBuilder>? register = null)
    {
        ContainerBuilder builder = new();
        builder.RegisterModule<EventMessagingModule>();
        builder.RegisterModule<LoggingModule>();
        builder.RegisterModule<ConfigurationsModule>();
        builder.RegisterModule<IssueReportingModule>();
        builder.RegisterModule<SettingsModule>();
        builder.RegisterModule<NetworkModule>();
        builder.RegisterModule<AuthLogicModule>();
        builder.RegisterModule<SearchesModule>();
        builder.RegisterModule<ServicesLogicModule>();
        builder.RegisterModule<UpdatesLogicModule>();
        builder.RegisterModule<ClientFilesModule>();
        builder.RegisterModule<UnsecureWifiDetectionModule>();

        // The client's log sits beside its storage folder, named by the day the client starts.
        builder.RegisterLoggerConfiguration(configuration => Path.Combine(
            Path.GetDirectoryName(Path.GetFullPath(configuration.StorageFolder))!, "Logs", $"client-{DateTime.UtcNow:yyyy-MM-dd}.log"));
        builder.RegisterType<ServersLoader>().AsImplementedInterfaces().SingleInstance();

        register?.Invoke(builder);
        return builder.Build();
    }
}
