using System.Text.Json;
using Autofac;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.EventMessaging.Installers;
using MivoRa.Configurations.Installers;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.Logging.Installers;

namespace MivoRa.Tests.Infrastructure;

public class LoggingAndMessagingTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("logs").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public void ContainerLoggerWritesErrorWithExceptionAndCleanerRemovesOldFiles()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<LoggingModule>();
        builder.RegisterModule<ConfigurationsModule>();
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

        string Old(string name)
        {
            var path = Path.Combine(_root, name);
            File.WriteAllText(path, "");
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-30));
            return path;
        }
        var old = Old("client-old.log");
        var other = Old("notes.txt");
        File.SetLastWriteTimeUtc(Path.Combine(_root, "client-today.log"), DateTime.UtcNow.AddDays(-30));
        File.WriteAllText(Path.Combine(_root, "client-recent.log"), "");
        container.Resolve<ILogCleaner>().Clean();
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(other));
        Assert.True(File.Exists(Path.Combine(_root, "client-today.log")));
        Assert.True(File.Exists(Path.Combine(_root, "client-recent.log")));
    }

    public class Ping;

    public class Receiver : IEventMessageReceiver<Ping>
    {
        public List<Ping> Received { get; } = [];

        public void Receive(Ping message) => Received.Add(message);
    }

    [Fact]
    public void SentMessageReachesAutoActivatedReceiver()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<EventMessagingModule>();
        builder.RegisterType<Receiver>().AsSelf().AutoActivate().SingleInstance();
        using var container = builder.Build();

        var ping = new Ping();
        container.Resolve<IEventMessageSender>().Send(ping);
        Assert.Same(ping, Assert.Single(container.Resolve<Receiver>().Received));
    }
}
