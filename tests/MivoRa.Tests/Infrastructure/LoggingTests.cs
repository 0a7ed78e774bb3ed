using System.Text.Json;
using Autofac;
using MivoRa.Configurations.Installers;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.Logging.Installers;

namespace MivoRa.Tests.Infrastructure;

public class LoggingTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("logs").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public void ContainerLoggerWritesErrorWithException()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<LoggingModule>();
        builder.RegisterModule<ConfigurationsModule>();
        // A fixed file name, so the test knows exactly which file to read.
        builder.RegisterLoggerConfiguration(_ => Path.Combine(_root, "client-today.log"));
        using var container = builder.Build();

        container.Resolve<ILogger>().Error<AppLog>("The stored session could not be read.",
            new IOException("disk\ngone"));
        var line = Assert.Single(File.ReadAllLines(Path.Combine(_root, "client-today.log")));
        var entry = JsonDocument.Parse(line).RootElement;
        Assert.Equal("Error", entry.GetProperty("level").GetString());
        Assert.Equal("AppLog", entry.GetProperty("category").GetString());
        Assert.Equal("The stored session could not be read.", entry.GetProperty("message").GetString());
        Assert.StartsWith("System.IO.IOException: disk\ngone", entry.GetProperty("exception").GetString());
    }
}
