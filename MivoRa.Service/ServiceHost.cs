using Autofac;
using MivoRa.Configurations.Defaults;
using MivoRa.Logging;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Installers;
using MivoRa.ProcessCommunication.Common;
using MivoRa.ProcessCommunication.Service;
using MivoRa.ProcessCommunication.Service.Installers;
using MivoRa.Vpn.Common;

namespace MivoRa.Service;

/// <summary>
/// The service's host: its container, built from the service's modules around the one tunnel it
/// runs, and the gRPC server serving that tunnel to the client. Main hands it the Windows tunnel;
/// off Windows the stand-in tunnel example hands it its own.
/// </summary>
public sealed class ServiceHost : IAsyncDisposable
{
    /// <summary>The pipe the service listens on; the client finds it in the registry (NamedPipeConfiguration).</summary>
    public const string PIPE_NAME = "MivoRaService";

    private readonly IContainer _container;

    /// <summary>Where the client reaches the service: the pipe on Windows, else the socket its settings name.</summary>
    public static string Endpoint => OperatingSystem.IsWindows() ? PIPE_NAME : ServiceEndpoint.SocketPath(ApiEnvironments.FilePath);

    /// <summary>The service's log, named by the day the service started.</summary>
    public static string LogFile => Path.Combine(DefaultConfiguration.ServiceLogsFolder, $"service-{DateTime.UtcNow:yyyy-MM-dd}.log");

    private ServiceHost(IContainer container) => _container = container;

    public static async Task<ServiceHost> StartAsync(IVpnConnection connection, string endpoint, string logFile)
    {
        ContainerBuilder builder = new();
        builder.RegisterModule<LoggingModule>();
        builder.RegisterModule<ServerProcessCommunicationModule>();
        builder.RegisterInstance(new LoggerConfiguration(logFile)).As<ILoggerConfiguration>();
        builder.RegisterInstance(connection).As<IVpnConnection>().ExternallyOwned();
        ServiceHost host = new(builder.Build());
        try
        {
            await host._container.Resolve<IGrpcServer>().StartAsync(endpoint, CancellationToken.None);
        }
        catch
        {
            await host.DisposeAsync();
            throw;
        }
        return host;
    }

    public async ValueTask DisposeAsync()
    {
        await _container.Resolve<IGrpcServer>().StopAsync();
        await _container.DisposeAsync();
    }
}
