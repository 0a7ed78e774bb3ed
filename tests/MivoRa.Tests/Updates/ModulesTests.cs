using System.Text.Json;
using Autofac;
using MivoRa.Configurations.Installers;
using MivoRa.Logging.Installers;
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
}
