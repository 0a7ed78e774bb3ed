using Autofac;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Common.Core.Networking;
using MivoRa.Tests.ClientLogic;

namespace MivoRa.Tests.Service;

public class ServiceNotRunningTests
{
    [Fact]
    public async Task ClientShowsDisconnectedAndConnectFails()
    {
        await using var world = await StandInWorld.StartAsync();
        var client = ServiceRig.Client(world);
        await SignInTests.SignInAsync(world, client, "noservice@example.com");
        var manager = client.Resolve<IConnectionManager>();
        Assert.True(manager.IsDisconnected);

        // With nothing listening on the service socket, connecting fails as Unexpected and leaves
        // the manager disconnected with no tunnel route.
        Assert.Equal(VpnError.Unexpected, (await Assert.ThrowsAsync<ConnectFailedException>(() => manager.ConnectAsync("de", default))).Error);
        Assert.True(manager.IsDisconnected);
        Assert.Equal(TunnelRoute.None, manager.TunnelRoute);
        // The lease made for a tunnel no service took goes back at once.
        await StandInWorld.Until(() => world.State.Connections.Values.Single().State == "deleted");
    }
}
