using System.Runtime.CompilerServices;
using System.Threading.Channels;
using Autofac;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Common.Core.Networking;
using MivoRa.ProcessCommunication.Common;
using MivoRa.Service;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using MivoRa.Tests.ClientLogic;
using MivoRa.Vpn.Common;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.Service;

/// The client's connection manager over gRPC to the service's host on a Unix socket. Until the
/// tunnel example (stand-in tunnel) is on main, the host serves a connection that comes up at once
/// and ends as WindowsVpnConnection ends a session (EndState).
public class ServiceLinkTests
{
    sealed class Tunnel : IVpnConnection
    {
        readonly List<Channel<VpnState>> _observers = [];
        TunnelConfiguration? _up;
        public Action? Disconnecting;
        public int Ended;
        public NetworkTraffic NetworkTraffic => default;

        public Task<VpnState?> ConnectAsync(TunnelRequest request, CancellationToken cancellationToken)
        {
            _up = request.Configuration;
            Publish(VpnStatus.Connecting);
            Publish(VpnStatus.FullyConnected);
            return Task.FromResult<VpnState?>(null);
        }

        public Task<VpnState?> DisconnectAsync()
        {
            Disconnecting?.Invoke();
            if (Interlocked.Exchange(ref _up, null) is not { } up)
                return Task.FromResult<VpnState?>(null);
            Interlocked.Increment(ref Ended);
            return Task.FromResult<VpnState?>(WindowsVpnConnection.EndState(up.SessionId, TunnelEndReason.UserDisconnected, true, null, null, null, up.ExpiresAt));
        }

        public async IAsyncEnumerable<VpnState> ObserveStatesAsync([EnumeratorCancellation] CancellationToken cancellationToken)
        {
            var states = Channel.CreateUnbounded<VpnState>();
            lock (_observers) _observers.Add(states);
            await foreach (var state in states.Reader.ReadAllAsync(cancellationToken))
                yield return state;
        }

        void Publish(VpnStatus status)
        {
            lock (_observers)
                foreach (var observer in _observers)
                    observer.Writer.TryWrite(new VpnState(status, VpnError.None, _up!.SessionId, _up.CountryCode));
        }
    }

    readonly Tunnel _tunnel = new();

    async Task<(StandInWorld, ServiceHost, IContainer, IConnectionManager)> ConnectedAsync(List<ConnectionStatus>? seen = null)
    {
        var world = await StartAsync();
        var host = await ServiceHost.StartAsync(_tunnel, ServiceEndpoint.SocketPath(world.Environment), Path.Combine(world.Root, "service.log"));
        var client = ServiceRig.Client(world);
        var changes = Messages<ConnectionStatusChangedMessage>(client);
        await SignInTests.SignInAsync(world, client, "link@example.com");
        var manager = client.Resolve<IConnectionManager>();
        await manager.ConnectAsync("de", default);
        await Until(() => changes.Any(m => m.ConnectionStatus == ConnectionStatus.Connected));
        seen?.AddRange(changes.Select(m => m.ConnectionStatus));
        return (world, host, client, manager);
    }

    [Fact]
    public async Task ConnectFromTheClient()
    {
        List<ConnectionStatus> seen = [];
        var (world, host, _, manager) = await ConnectedAsync(seen);
        await using (world) await using (host)
        {
            Assert.Equal([ConnectionStatus.Connecting, ConnectionStatus.Connected], seen);
            Assert.Equal(TunnelRoute.Tunnel, manager.TunnelRoute);
            Assert.Equal("active", world.State.Connections.Values.Single().State);
        }
    }

    [Fact]
    public async Task DisconnectFromTheClient()
    {
        var (world, host, client, manager) = await ConnectedAsync();
        await using (world) await using (host)
        {
            var changes = Messages<ConnectionStatusChangedMessage>(client);
            await manager.DisconnectAsync(ConnectionTrigger.Logout); // the one trigger the contract names
            Assert.True(manager.IsDisconnected);
            Assert.Equal(ConnectionStatus.Disconnected, Assert.Single(changes).ConnectionStatus);
            await Until(() => world.State.Connections.Values.Single().State == "deleted");
        }
    }

    [Fact]
    public async Task SignOutAndSignInEndTheTunnel()
    {
        var (world, host, client, manager) = await ConnectedAsync();
        await using (world) await using (host)
        {
            // The tokens leave the disk first; the sign-out's mark stays until the tunnel is down.
            bool? marked = null;
            _tunnel.Disconnecting = () => marked ??= client.Resolve<ISessionStore>().Load().SigningOut;
            await client.Resolve<IUserAuthenticator>().LogoutAsync(LogoutReason.UserAction);
            Assert.True(marked);
            Assert.False(client.Resolve<ISessionStore>().Load().SigningOut);
            Assert.True(manager.IsDisconnected);
            Assert.Equal(1, _tunnel.Ended);

            await SignInTests.SignInAsync(world, client, "again@example.com");
            await manager.ConnectAsync("de", default);
            // Another session's client, started while a tunnel is up, ends it as it signs in.
            var other = ServiceRig.Client(world, "Other");
            await Until(() => !other.Resolve<IConnectionManager>().IsDisconnected);
            await SignInTests.SignInAsync(world, other, "other@example.com");
            Assert.Equal(2, _tunnel.Ended);
        }
    }
}
