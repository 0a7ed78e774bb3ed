using System.Threading.Channels;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Client.Logic.Services;
using MivoRa.Common.Core.Networking;
using MivoRa.Logging;
using MivoRa.ProcessCommunication.Common;
using MivoRa.ProcessCommunication.Contracts;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using MivoRa.Tests.Session;

namespace MivoRa.Tests.ClientLogic;

/// The client's connection manager against a service answering the link's contract on a Unix socket.
public class ConnectionManagerTests : IEventMessageSender, ITunnelRequestSource, ILeaseReleases
{
    private readonly List<object> _sent = [];
    private readonly List<(string Id, DateTimeOffset? LeaseEnd, string? End)> _released = [];

    public void Send<TMessage>(TMessage message) where TMessage : class { lock (_sent) _sent.Add(message); }

    public Task<TunnelRequest> CreateAsync(string? exitCountryCode, CancellationToken cancellationToken) =>
        Task.FromResult(new TunnelRequest(SessionData.Config([SessionData.Reality("a")]), ["https://127.0.0.1:1/"], 60_000));

    public Task ReleaseAsync(string sessionId, DateTimeOffset? leaseEnd, ClientEnd end)
    {
        lock (_released) _released.Add((sessionId, leaseEnd, end?.End));
        return Task.CompletedTask;
    }

    private sealed class Service : VpnService.VpnServiceBase
    {
        public readonly Channel<VpnStateMessage> States = Channel.CreateUnbounded<VpnStateMessage>();
        public string? Requested;

        public override async Task ObserveStates(Empty request, IServerStreamWriter<VpnStateMessage> stream, ServerCallContext context)
        {
            await foreach (VpnStateMessage state in States.Reader.ReadAllAsync(context.CancellationToken))
                await stream.WriteAsync(state);
        }

        public override Task<VpnStateReply> Connect(ConnectRequest request, ServerCallContext context)
        {
            Requested = request.TunnelRequestJson;
            return Task.FromResult(new VpnStateReply());
        }

        public override Task<VpnStateReply> Disconnect(Empty request, ServerCallContext context) =>
            Task.FromResult(new VpnStateReply { State = Ended("s2", VpnError.None, "connected/tunnel/ok") });
    }

    private static VpnStateMessage Ended(string id, VpnError error, string end) => new()
    {
        Status = (int)VpnStatus.NotConnected, Error = (int)error, SessionId = id, End = end,
        LeaseEnd = Timestamp.FromDateTimeOffset(new DateTimeOffset(2030, 1, 1, 0, 0, 0, TimeSpan.Zero)),
    };

    [Fact]
    public async Task FollowsTheServiceAndGivesEndedLeasesBack()
    {
        string root = Directory.CreateTempSubdirectory("link").FullName;
        string socket = Path.Combine(root, "service.sock"), settings = Path.Combine(root, "environment.json");
        File.WriteAllText(settings, $$"""{"service_socket": "{{socket}}"}""");
        Service service = new();
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.ListenUnixSocket(socket, o => o.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        builder.Services.AddSingleton(service);
        await using WebApplication app = builder.Build();
        app.MapGrpcService<Service>();
        await app.StartAsync();

        VpnServiceCaller manager = new(GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = ServiceEndpoint.Handler(settings) }),
            this, this, this, new StructuredLogger(new LoggerConfiguration(Path.Combine(root, "client.log"))));
        Assert.True(manager.IsDisconnected);
        service.States.Writer.TryWrite(new VpnStateMessage { Status = (int)VpnStatus.Connecting, SessionId = "s1" });
        await StandInWorld.Until(() => manager.IsConnecting);
        Assert.Equal(TunnelRoute.Tunnel, manager.TunnelRoute);
        service.States.Writer.TryWrite(new VpnStateMessage { Status = (int)VpnStatus.FullyConnected, SessionId = "s1" });
        service.States.Writer.TryWrite(Ended("s1", VpnError.TunnelServerCommunicationLost, "connected/tunnel/tunnel_lost"));
        await StandInWorld.Until(() => manager.IsDisconnected && _released.Count == 1);
        Assert.Equal(("s1", new DateTimeOffset(2030, 1, 1, 0, 0, 0, TimeSpan.Zero), "connected/tunnel/tunnel_lost"), _released[0]);
        Assert.Equal([ConnectionStatus.Connecting, ConnectionStatus.Connected, ConnectionStatus.Disconnected],
            _sent.OfType<ConnectionStatusChangedMessage>().Select(m => m.ConnectionStatus));
        Assert.Equal(VpnError.TunnelServerCommunicationLost, Assert.Single(_sent.OfType<ConnectionErrorMessage>()).VpnError);

        await manager.ConnectAsync("de", default);
        Assert.Equal("s1", ApiJson.Decode<TunnelRequest>(service.Requested!).Configuration.SessionId);
        await manager.DisconnectAsync(ConnectionTrigger.Logout);
        Assert.Equal(("s2", "connected/tunnel/ok"), (_released[1].Id, _released[1].End));
        manager.Dispose();
        await app.StopAsync();
        Directory.Delete(root, true);
    }
}
