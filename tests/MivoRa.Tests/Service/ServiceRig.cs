using Autofac;
using Grpc.Net.Client;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Installers;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Client.Logic.Services;
using MivoRa.Logging.Contracts;
using MivoRa.ProcessCommunication.Common;
using MivoRa.Tests.ClientLogic;

namespace MivoRa.Tests.Service;

static class ServiceRig
{
    /// The client's container whose connection manager reaches the service on the socket the
    /// stand-in's environment file names (the client reads that file beside its program), with the app's views.
    public static IContainer Client(StandInWorld world, string storage = "Storage") => world.Client(storage, b =>
    {
        b.RegisterModule<ViewsModule>();
        b.Register(c => new VpnServiceCaller(
            GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = ServiceEndpoint.Handler(world.Environment) }),
            c.Resolve<ITunnelRequestSource>(), c.Resolve<ILeaseReleases>(), c.Resolve<IEventMessageSender>(), c.Resolve<ILogger>()))
        .AsImplementedInterfaces().SingleInstance();
    });
}
