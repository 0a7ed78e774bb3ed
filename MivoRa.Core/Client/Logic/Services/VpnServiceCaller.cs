using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Common.Core.Networking;
using MivoRa.Configurations.Defaults;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.ProcessCommunication.Common;
using MivoRa.ProcessCommunication.Contracts;
using MivoRa.ProcessCommunication.EntityMapping.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.Session.Vpn;

namespace MivoRa.Client.Logic.Services;

/// <summary>
/// The client's connection manager: its side of the link to the service, which runs the tunnel.
/// It keeps the state the service reports and tells the app of each change; a connect takes the
/// tunnel request to the service, and a tunnel the service reports ended gives its lease back
/// with the end the service reported. With no service to reach, the state is disconnected.
/// </summary>
public sealed class VpnServiceCaller : IConnectionManager, IDisposable
{
    /// <summary>Wait before watching again once the service could not be reached.</summary>
    private static readonly TimeSpan Rewatch = TimeSpan.FromSeconds(5);

    /// <summary>The same mapping the service sends its states with.</summary>
    private static readonly VpnStatusMapper States = new();

    private readonly VpnService.VpnServiceClient _service;
    private readonly GrpcChannel _channel;
    private readonly ITunnelRequestSource _requests;
    private readonly ILeaseReleases _releases;
    private readonly IEventMessageSender _events;
    private readonly ILogger _logger;
    private readonly CancellationTokenSource _stop = new();
    private readonly Lock _gate = new();
    private VpnStatus _status = VpnStatus.NotConnected;
    // The service sends an end both in its reply and to every watcher: each end is taken once.
    private VpnStateMessage? _last;
    private volatile bool _preparing;

    public VpnServiceCaller(ITunnelRequestSource requests, ILeaseReleases releases, IEventMessageSender events, ILogger logger)
        : this(GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = ServiceEndpoint.Handler(ApiEnvironments.FilePath) }),
            requests, releases, events, logger)
    {
    }

    internal VpnServiceCaller(GrpcChannel channel, ITunnelRequestSource requests, ILeaseReleases releases, IEventMessageSender events, ILogger logger)
    {
        _channel = channel;
        _service = new VpnService.VpnServiceClient(channel);
        _requests = requests;
        _releases = releases;
        _events = events;
        _logger = logger;
        _ = WatchAsync(_stop.Token);
    }

    public bool IsPreparing => _preparing;

    public bool IsConnecting => _status == VpnStatus.Connecting;

    public bool IsDisconnected => !_preparing && _status == VpnStatus.NotConnected;

    /// <summary>Through the tunnel whenever the service has one up or coming up.</summary>
    public TunnelRoute TunnelRoute => _status == VpnStatus.NotConnected ? TunnelRoute.None : TunnelRoute.Tunnel;

    public async Task ConnectAsync(string? exitCountryCode, CancellationToken cancellationToken)
    {
        TunnelRequest request;
        _preparing = true;
        try
        {
            request = await _requests.CreateAsync(exitCountryCode, cancellationToken);
        }
        finally
        {
            _preparing = false;
        }

        VpnStateReply reply;
        try
        {
            reply = await _service.ConnectAsync(new ConnectRequest { TunnelRequestJson = ApiJson.Encode(request) },
                cancellationToken: cancellationToken);
        }
        catch (RpcException e)
        {
            // The lease was made for a tunnel the service never took: it goes back at once.
            _logger.Error<AppLog>("The service did not take the tunnel request.", e);
            _ = _releases.ReleaseAsync(request.Configuration.SessionId, request.Configuration.ExpiresAt,
                ClientEnd.Of($"connecting/service/{e.StatusCode}", null)!);
            throw new ConnectFailedException(VpnError.Unexpected, "The MivoRa service could not be reached.", e);
        }

        if (reply.State is { } ended)
            Apply(ended);
    }

    public async Task DisconnectAsync(ConnectionTrigger trigger)
    {
        _logger.Info<AppLog>($"Disconnecting ({trigger}).");
        VpnStateReply reply;
        try
        {
            reply = await _service.DisconnectAsync(new Empty());
        }
        catch (RpcException e) when (e.StatusCode == StatusCode.Unavailable)
        {
            // No service, no tunnel.
            Apply(new VpnStateMessage { Status = (int)VpnStatus.NotConnected });
            return;
        }

        if (reply.State is { } ended)
            Apply(ended);
    }

    public void Dispose()
    {
        _stop.Cancel();
        _channel.Dispose();
    }

    private async Task WatchAsync(CancellationToken stop)
    {
        while (!stop.IsCancellationRequested)
        {
            try
            {
                using var call = _service.ObserveStates(new Empty(), cancellationToken: stop);
                await foreach (VpnStateMessage state in call.ResponseStream.ReadAllAsync(stop))
                    Apply(state);
            }
            catch (RpcException) when (!stop.IsCancellationRequested)
            {
            }
            catch (Exception) when (stop.IsCancellationRequested)
            {
                return;
            }

            // Without the service its tunnel is gone too.
            Apply(new VpnStateMessage { Status = (int)VpnStatus.NotConnected });
            try { await Task.Delay(Rewatch, stop); }
            catch (OperationCanceledException) { return; }
        }
    }

    private void Apply(VpnStateMessage message)
    {
        VpnState state = States.Map(message);
        bool changed;
        lock (_gate)
        {
            if (message.Equals(_last))
                return;
            _last = message;
            changed = _status != state.Status;
            _status = state.Status;
        }

        if (changed)
            _events.Send(new ConnectionStatusChangedMessage { ConnectionStatus = Status(state.Status) });
        if (state.Error != VpnError.None)
            _events.Send(new ConnectionErrorMessage { VpnError = state.Error });
        // An ended tunnel that held a lease reports the lease's end with it.
        if (state is { Status: VpnStatus.NotConnected, LeaseEnd: { } leaseEnd })
            _ = _releases.ReleaseAsync(state.SessionId, leaseEnd, ClientEnd.Of(state.End, state.Failure)!);
    }

    private static ConnectionStatus Status(VpnStatus status) => status switch
    {
        VpnStatus.Connecting => ConnectionStatus.Connecting,
        VpnStatus.FullyConnected => ConnectionStatus.Connected,
        VpnStatus.PauseConnection => ConnectionStatus.Disconnecting,
        _ => ConnectionStatus.Disconnected,
    };
}
