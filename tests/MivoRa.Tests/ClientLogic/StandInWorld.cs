using Autofac;
using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client;
using MivoRa.Client.Localization;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Configurations.Contracts;
using MivoRa.Configurations.Contracts.Entities;
using MivoRa.Configurations.Defaults;
using MivoRa.StandIns.Api;
using MivoRa.StandIns.Dpapi;

namespace MivoRa.Tests.ClientLogic;

/// The API stand-in hosted in this process on a free port, and client containers built by the
/// client's own ClientContainer against it, each over a storage folder of its own or a shared one.
sealed class StandInWorld : IAsyncDisposable
{
    public readonly string Root = Directory.CreateTempSubdirectory("client").FullName;
    public readonly List<string> Log = [];
    public readonly ApiServer Server;
    public string Environment = "";
    private readonly List<IContainer> _containers = [];

    private StandInWorld() =>
        Server = new(new ApiState { ResendAfter = TimeSpan.FromSeconds(1), LinkIntervalSeconds = 1 }, line => { lock (Log) Log.Add(line); });

    public ApiState State => Server.State;

    public static async Task<StandInWorld> StartAsync()
    {
        StandInWorld world = new();
        await world.Server.StartAsync();
        world.Environment = world.Server.WriteEnvironment(Path.Combine(world.Root, "program"));
        return world;
    }

    /// A world over an API stand-in running as its own program, named by its environment.json.
    public static StandInWorld Attach(string environment) => new() { Environment = environment };

    public IContainer Client(string storage = "Storage", Action<ContainerBuilder>? register = null)
    {
        IContainer container = ClientContainer.Build(b =>
        {
            b.RegisterInstance(new Configuration(Path.Combine(Root, storage), ApiEnvironments.Read(Environment))).As<IStaticConfiguration>();
            b.RegisterType<StandInSessionStore>().As<ISessionStore>().SingleInstance();
            b.RegisterType<LocalizationProvider>().As<ILocalizationProvider>().SingleInstance();
            register?.Invoke(b);
        });
        _containers.Add(container);
        return container;
    }

    /// The code the stand-in printed last for the address.
    public string Code(string email) => Lines().Last(l => l.StartsWith($"email sign-in code for {email}: ")).Split(": ")[1];

    public string[] Lines() { lock (Log) return [.. Log]; }

    public HttpClient Http()
    {
        var api = ApiEnvironments.Read(Environment);
        return new(api.CreateHandler()) { BaseAddress = new(api.BootstrapUrls[0]) };
    }

    public static List<T> Messages<T>(IContainer container) where T : class
    {
        List<T> received = [];
        container.Resolve<IMessenger>().Register<List<T>, T>(received, (list, m) => { lock (list) list.Add(m); });
        return received;
    }

    public static async Task Until(Func<bool> done, int seconds = 10)
    {
        for (var waited = 0; !done(); waited += 50)
        {
            Assert.True(waited < seconds * 1000, "timed out");
            await Task.Delay(50);
        }
    }

    public async ValueTask DisposeAsync()
    {
        foreach (IContainer container in _containers)
        {
            // Signing in sets off an account refresh that no one awaits: it ends before its HTTP client goes.
            for (var waited = 0; waited < 5000 && container.Resolve<IUserAuthenticator>().IsLoggedIn
                && container.Resolve<IAccountService>().Current is null; waited += 50)
                await Task.Delay(50);
            await container.DisposeAsync();
        }
        await Server.DisposeAsync();
        // A background task of the client may still append its last log line.
        for (int attempt = 0; ; attempt++)
            try { Directory.Delete(Root, true); break; }
            catch (IOException) when (attempt < 5) { await Task.Delay(200); }
    }

    private sealed record Configuration(string StorageFolder, ApiEnvironment Api) : IStaticConfiguration;
}
