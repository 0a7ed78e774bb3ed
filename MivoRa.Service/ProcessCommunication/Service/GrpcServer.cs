using System.IO.Pipes;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Channels;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using MivoRa.Common.Core.Networking;
using MivoRa.EntityMapping.Common;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.ProcessCommunication.Common;
using MivoRa.ProcessCommunication.Contracts;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using MivoRa.Vpn.Common;
using ILogger = MivoRa.Logging.Contracts.ILogger;

namespace MivoRa.ProcessCommunication.Service;

public interface IGrpcServer
{
    /// <summary>
    /// Serves the tunnel in the link's contract (vpn.proto): on Windows on the named pipe of this
    /// name, which is written where <see cref="NamedPipeConfiguration"/> says the client reads it;
    /// elsewhere on the Unix socket at this path.
    /// </summary>
    Task StartAsync(string endpoint, CancellationToken cancellationToken);

    Task StopAsync();
}

/// <summary>The service's gRPC server: the one <see cref="IVpnConnection"/> the service runs, as the client drives and watches it.</summary>
public sealed class GrpcServer(IVpnConnection connection, IMapper<VpnState, VpnStateMessage> states, ILogger logger) : IGrpcServer, IAsyncDisposable
{
    private WebApplication? _app;
    // Ends the state streams on stop: they would otherwise hold the server's shutdown until each client hangs up.
    private readonly CancellationTokenSource _stopping = new();

    public async Task StartAsync(string endpoint, CancellationToken cancellationToken)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        if (OperatingSystem.IsWindows())
        {
            // The service runs as LocalSystem, its clients as the signed-in users: the pipe is not
            // kept to the service's own account, as Kestrel keeps it by default.
            PipeSecurity access = PipeAccess();
            builder.WebHost.UseNamedPipes(pipes =>
            {
                pipes.CurrentUserOnly = false;
                pipes.PipeSecurity = access;
            });
        }
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            if (OperatingSystem.IsWindows())
            {
                kestrel.ListenNamedPipe(endpoint, o => o.Protocols = HttpProtocols.Http2);
                return;
            }

            // A socket file left by an earlier run would refuse the bind.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(endpoint))!);
            File.Delete(endpoint);
            kestrel.ListenUnixSocket(endpoint, o => o.Protocols = HttpProtocols.Http2);
        });
        builder.Services.AddGrpc();
        builder.Services.AddSingleton(new VpnServiceEndpoint(connection, states, logger, _stopping.Token));
        _app = builder.Build();
        _app.MapGrpcService<VpnServiceEndpoint>();
        await _app.StartAsync(cancellationToken);
        if (OperatingSystem.IsWindows())
            Register(endpoint);
        logger.Info<AppLog>($"Serving the tunnel on {endpoint}.");
    }

    public async Task StopAsync()
    {
        _stopping.Cancel();
        if (_app is { } app)
            await app.StopAsync();
    }

    public async ValueTask DisposeAsync()
    {
        if (_app is { } app)
            await app.DisposeAsync();
    }

    /// <summary>Signed-in users may read and write the pipe; the service's account owns it.</summary>
    [SupportedOSPlatform("windows")]
    private static PipeSecurity PipeAccess()
    {
        PipeSecurity security = new();
        security.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
            PipeAccessRights.ReadWrite, AccessControlType.Allow));
        security.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User!, PipeAccessRights.FullControl, AccessControlType.Allow));
        return security;
    }

    [SupportedOSPlatform("windows")]
    private static void Register(string pipeName)
    {
        using RegistryKey key = Registry.LocalMachine.CreateSubKey(NamedPipeConfiguration.REGISTRY_PATH);
        key.SetValue(NamedPipeConfiguration.REGISTRY_KEY, pipeName);
    }
}

internal sealed class VpnServiceEndpoint : VpnService.VpnServiceBase
{
    private readonly IVpnConnection _connection;
    private readonly IMapper<VpnState, VpnStateMessage> _states;
    private readonly ILogger _logger;
    private readonly CancellationToken _stopping;

    /// <summary>The tunnel's latest state, for a client that starts watching while a tunnel is up (a restarted client, another session's).</summary>
    private volatile VpnState? _last;

    /// <summary>
    /// The watchers' streams. An end the connection returns (a disconnect, a failed connect) goes
    /// only to its caller, so it is told to every watcher here along with the connection's states.
    /// </summary>
    private readonly List<Channel<VpnState>> _watchers = [];

    public VpnServiceEndpoint(IVpnConnection connection, IMapper<VpnState, VpnStateMessage> states, ILogger logger, CancellationToken stopping)
    {
        _stopping = stopping;
        _connection = connection;
        _states = states;
        _logger = logger;
        _ = FollowAsync();
    }

    public override async Task<VpnStateReply> Connect(ConnectRequest request, ServerCallContext context)
    {
        TunnelRequest tunnel = ApiJson.Decode<TunnelRequest>(request.TunnelRequestJson);
        _logger.Info<AppLog>($"Connecting session {tunnel.Configuration.SessionId}.");
        VpnState? ended = await _connection.ConnectAsync(tunnel, context.CancellationToken);
        Tell(ended);
        return Reply(ended);
    }

    public override async Task<VpnStateReply> Disconnect(Empty request, ServerCallContext context)
    {
        // The connection hands the ended state back here rather than to its observers.
        VpnState? ended = await _connection.DisconnectAsync();
        Tell(ended);
        return Reply(ended);
    }

    public override async Task ObserveStates(Empty request, IServerStreamWriter<VpnStateMessage> stream, ServerCallContext context)
    {
        using CancellationTokenSource watching = CancellationTokenSource.CreateLinkedTokenSource(context.CancellationToken, _stopping);
        Channel<VpnState> watcher = Channel.CreateUnbounded<VpnState>();
        lock (_watchers)
            _watchers.Add(watcher);
        try
        {
            if (_last is { Status: not VpnStatus.NotConnected } last)
                await stream.WriteAsync(_states.Map(last));
            await foreach (VpnState state in watcher.Reader.ReadAllAsync(watching.Token))
                await stream.WriteAsync(_states.Map(state));
        }
        catch (OperationCanceledException) when (_stopping.IsCancellationRequested)
        {
        }
        finally
        {
            lock (_watchers)
                _watchers.Remove(watcher);
        }
    }

    /// <summary>Until the server stops: the connection outlives it and would keep this endpoint as an observer.</summary>
    private async Task FollowAsync()
    {
        await foreach (VpnState state in _connection.ObserveStatesAsync(_stopping))
            Tell(state);
    }

    private void Tell(VpnState? state)
    {
        if (state is null)
            return;
        _last = state;
        lock (_watchers)
            foreach (Channel<VpnState> watcher in _watchers)
                watcher.Writer.TryWrite(state);
    }

    private VpnStateReply Reply(VpnState? ended) => ended is null ? new VpnStateReply() : new VpnStateReply { State = _states.Map(ended) };
}
