/*
 * Registers the sign-in, session-storage, API transport and lease-release services with Autofac,
 * each as a single instance. One named "api" HttpClient is shared by both API clients. Its outer
 * routing handler gets API base URLs from the manifest and passes requests to a tracing handler,
 * whose paths depend on the current tunnel route. The connection manager is resolved through Lazy,
 * so it is created only when one of these delegates first reads it. Services marked AutoActivate
 * are built as soon as the container is.
 */
using Autofac;
using MivoRa.Client.Logic.Auth.Accounts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Connections;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Settings.Contracts;
using MivoRa.OperatingSystems.Network.Contracts;
using MivoRa.Logging.Contracts;
using MivoRa.Configurations.Contracts;
using MivoRa.Configurations.Contracts.Entities;
using MivoRa.Observability;
using MivoRa.Session.Bootstrap;
using MivoRa.Tunnel.Windows;
using MivoRa.Tunnel.Windows.Native;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace MivoRa.Client.Logic.Auth.Installers;

public class AuthLogicModule : Module
{
    /// <summary>
    /// Timeout for every request on the shared "api" client.
    /// </summary>
    private static readonly TimeSpan _requestTimeout = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Shorter timeout used only by the client that fetches the bootstrap manifest.
    /// </summary>
    private static readonly TimeSpan _bootstrapTimeout = TimeSpan.FromSeconds(10);

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<UserAuthenticator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ProtectedSessionStore>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<EmailSignInFlow>().AsImplementedInterfaces().SingleInstance();
        // The wait is passed in as a delegate over Task.Delay, so the flow's pauses observe its
        // cancellation token.
        builder.Register(c => new LinkSignInFlow(c.Resolve<ILinkSignIn>(), c.Resolve<IUserAuthenticator>(), c.Resolve<ISessionStore>(), c.Resolve<ILogger>(), (wait, ct) => Task.Delay(wait, ct))).AsImplementedInterfaces().SingleInstance();
        builder.RegisterInstance(TimeProvider.System).As<TimeProvider>().SingleInstance();
        builder.Register(c =>
        {
            var configuration = c.Resolve<IStaticConfiguration>();
            var environment = configuration.Api;
            // This is a separate client from "api", with the bootstrap timeout, so manifest
            // fetches never go through API routing.
            var http = new HttpClient(environment.CreateHandler()) { Timeout = _bootstrapTimeout };
            // The manifest path and seed manifest are passed as delegates, so they are read only
            // when the repository asks for them.
            return (IManifestSource)new BootstrapRepository(
                () => Path.Combine(configuration.StorageFolder, "manifest.json"),
                () => environment.SeedManifest,
                new BootstrapConfig(environment.ManifestPublicKeys, environment.ManifestEnvironment, environment.BootstrapUrls),
                BootstrapRepository.HttpFetch(http));
        }).SingleInstance();
        builder.Register(c =>
        {
            var connections = c.Resolve<Lazy<IConnectionManager>>();
            return new ApiReach(
                online: NetworkInterface.GetIsNetworkAvailable,
                idle: () =>
                {
                    var manager = connections.Value;
                    // Idle is true only when the manager exists, is neither preparing nor
                    // connecting, and uses no tunnel route. For example, while a connect is in
                    // progress this returns false even with the network up.
                    return manager is not null && !manager.IsPreparing && !manager.IsConnecting && manager.TunnelRoute == TunnelRoute.None;
                },
                reference: c.ResolveOptional<IInternetReference>());
        }).AsSelf().SingleInstance();
        builder.Register(c =>
        {
            var manifests = c.Resolve<IManifestSource>();
            var environment = c.Resolve<IStaticConfiguration>().Api;
            var connections = c.Resolve<Lazy<IConnectionManager>>();
            var physical = new PhysicalNetwork(new IpHelper());
            // The tunnel route is read on each call, so the path choice follows the current
            // connection state rather than the state at build time.
            var paths = ApiPaths.Create(
                () => connections.Value.TunnelRoute,
                () => ApiReach.Observing((SocketsHttpHandler)environment.CreateHandler()),
                new ApiAddresses((host, ct) => Dns.GetHostAddressesAsync(host, ct)),
                ApiPaths.Plain,
                (target, ct) => physical.Connect(target, 0ul, ct));
            var routing = new ApiRouting(async ct =>
            {
                // The cached local manifest is used first, and the network is asked for a fresh
                // one only when LoadLocal returns null.
                var manifest = await manifests.LoadLocal(ct) ?? await manifests.Refresh(ct);
                return manifest.ApiUrls;
            });
            // Routing runs outermost and hands each request to the tracing handler, which then
            // uses the path chosen by ApiPaths.
            routing.InnerHandler = new ApiTracingHandler(paths);
            return new HttpClient(routing) { BaseAddress = ApiRouting.Base, Timeout = _requestTimeout };
        }).Named<HttpClient>("api").SingleInstance();
        builder.Register(c =>
        {
            var configuration = c.Resolve<IConfiguration>();
            var settings = c.Resolve<ISettings>();
            return new EmailSignInClient(
                c.ResolveNamed<HttpClient>("api"),
                ClientHeader(),
                () => ((IGlobalSettings)settings).Language,
                DeviceDescription.Current(configuration.ClientVersion),
                c.Resolve<ApiReach>());
        }).AsImplementedInterfaces().SingleInstance();
        builder.Register(c =>
        {
            var settings = c.Resolve<ISettings>();
            return new ApiClient(
                c.ResolveNamed<HttpClient>("api"),
                ClientHeader(),
                () => ((IGlobalSettings)settings).Language,
                c.Resolve<ISessionStore>(),
                c.Resolve<IEventMessageSender>(),
                null,
                c.Resolve<ApiReach>(),
                new RefreshLock(Path.Combine(c.Resolve<IStaticConfiguration>().StorageFolder, "Refresh.lock")));
        }).AsSelf().SingleInstance();
        // AutoActivate creates the catalog when the container is built rather than on first
        // resolve.
        builder.RegisterType<CatalogService>().AsSelf().AsImplementedInterfaces().AutoActivate().SingleInstance();
        builder.RegisterType<AccountService>().AsImplementedInterfaces().AutoActivate().SingleInstance();
        builder.Register(c => new LeaseReleases(
            c.Resolve<ApiClient>(), c.Resolve<ISessionStore>(),
            new PendingReleases(Path.Combine(c.Resolve<IStaticConfiguration>().StorageFolder, "LeaseReleases.json")),
            c.Resolve<TimeProvider>())).AsSelf().AsImplementedInterfaces().AutoActivate().SingleInstance().OnActivated(e =>
        {
            // Each address change on the system network notifies the releases so pending work can
            // be reconsidered.
            e.Context.Resolve<ISystemNetworkInterfaces>().NetworkAddressChanged += (_, _) => e.Instance.NetworkChanged();
            // Releases left pending from earlier are retried once on activation; the task is not
            // awaited, so activation does not block on it.
            _ = e.Instance.RetryAsync();
        });
        builder.Register(c => new TunnelRequestSource(
            c.Resolve<ApiClient>(), c.Resolve<CatalogService>(), c.Resolve<IManifestSource>(), c.Resolve<ISessionStore>(),
            c.Resolve<TimeProvider>(), () => Environment.TickCount64, (wait, ct) => Task.Delay(wait, ct),
            c.Resolve<LeaseReleases>())).AsImplementedInterfaces().SingleInstance();
    }

    private static string ClientHeader() => ApiHeaders.Client(typeof(AuthLogicModule).Assembly.GetName().Version ?? new Version(0, 0, 0, 0));
}
