using Autofac;
using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.UI.Main.Home.Status;
using MivoRa.Tests.ClientLogic;
using MivoRa.Tests.TunnelRun;
using MivoRa.Tunnel.Windows;
using Xunit.Abstractions;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.Service;

/// The client's connection manager over gRPC to the service's host on a Unix socket, the host
/// serving the real tunnel composed over the stand-ins (TunnelRig, serve).
public class ServiceLinkTests(ITestOutputHelper output)
{
    async Task<(TunnelRig, IConnectionManager, List<ConnectionStatusChangedMessage>)> ConnectedAsync()
    {
        var rig = await TunnelRig.StartAsync(output, TimeSpan.FromMinutes(5), serve: true);
        var changes = Messages<ConnectionStatusChangedMessage>(rig.Client);
        var manager = rig.Client.Resolve<IConnectionManager>();
        await manager.ConnectAsync("de", default);
        await Until(() => changes.Any(m => m.ConnectionStatus == ConnectionStatus.Connected));
        return (rig, manager, changes);
    }

    [Fact]
    public async Task ConnectFromTheClient()
    {
        var (rig, manager, changes) = await ConnectedAsync();
        await using var _ = rig;
        Assert.Equal([ConnectionStatus.Connecting, ConnectionStatus.Connected], changes.Select(m => m.ConnectionStatus));
        Assert.Equal(TunnelRoute.Tunnel, manager.TunnelRoute);
        Assert.True(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
        var header = rig.Client.Resolve<ConnectionStatusHeaderViewModel>();
        header.Activate();
        Assert.Equal(("Protected", true), (header.ProtectionTitle, header.IsConnected));
    }

    [Fact]
    public async Task DisconnectFromTheClient()
    {
        var (rig, manager, changes) = await ConnectedAsync();
        await using var _ = rig;
        changes.Clear();
        await manager.DisconnectAsync(ConnectionTrigger.Logout); // the one trigger the contract names
        Assert.True(manager.IsDisconnected);
        Assert.Equal(ConnectionStatus.Disconnected, Assert.Single(changes).ConnectionStatus);
        Assert.False(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
        // The client releases the lease with the end the service's state carries.
        await Until(() => rig.World.State.Connections.Values.Single().State == "deleted");
        Assert.Equal("connected/tunnel/ok", rig.World.State.Connections.Values.Single().End);
    }

    [Fact]
    public async Task SignOutAndSignInEndTheTunnel()
    {
        var (rig, manager, _) = await ConnectedAsync();
        await using var __ = rig;
        var client = rig.Client;
        // The tokens leave the disk first; the sign-out's mark stays until the tunnel is down.
        bool? marked = null;
        client.Resolve<IMessenger>().Register<ConnectionStatusChangedMessage>(this, (_, m) => marked ??= client.Resolve<ISessionStore>().Load().SigningOut);
        await client.Resolve<IUserAuthenticator>().LogoutAsync(LogoutReason.UserAction);
        Assert.True(marked);
        Assert.False(client.Resolve<ISessionStore>().Load().SigningOut);
        Assert.True(manager.IsDisconnected);
        Assert.False(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
        // Its release was dropped with the tokens: the server's logout ended the lease.
        var lease = rig.World.State.Connections.Values.Single();
        Assert.Equal(("deleted", null), (lease.State, lease.End));

        await SignInTests.SignInAsync(rig.World, client, "again@example.com");
        await manager.ConnectAsync("de", default);
        await Until(() => manager is { IsDisconnected: false, IsConnecting: false });
        // Another session's client, started while a tunnel is up, ends it as it signs in.
        var other = ServiceRig.Client(rig.World, "Other");
        await Until(() => !other.Resolve<IConnectionManager>().IsDisconnected);
        await SignInTests.SignInAsync(rig.World, other, "other@example.com");
        Assert.False(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
        // The tunnel's own client is told through the service's state stream and gives its lease back.
        await Until(() => manager.IsDisconnected);
        await Until(() => rig.World.State.Connections.Values.Single(c => c.Account.Email == "again@example.com").State == "deleted");
    }
}
