using System.Net.Http.Json;
using Autofac;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.Service;

/// The README's flow by hand: the client logic against the API stand-in and the service's host run
/// as programs (stand-ins `api`, then `service`), whose environment.json MIVORA_ENVIRONMENT names.
/// Without it there is nothing running to reach, and this ends at once.
public class HandRunTests
{
    [Fact]
    public async Task ClientSignsInConnectsAndDisconnectsThroughTheRunningService()
    {
        if (System.Environment.GetEnvironmentVariable("MIVORA_ENVIRONMENT") is not { } environment) return;
        await using var world = Attach(environment);
        var client = ServiceRig.Client(world);
        var flow = client.Resolve<ILinkSignInFlow>();
        var run = flow.RunAsync();
        await Until(() => flow.State.UserCode is not null);
        using var phone = world.Http();
        (await phone.PostAsJsonAsync("standin/link/approve", new { user_code = flow.State.UserCode, email = "hand@example.com" })).EnsureSuccessStatusCode();
        await run;

        var manager = client.Resolve<IConnectionManager>();
        await manager.ConnectAsync("de", default);
        await Until(() => manager is { IsDisconnected: false, IsConnecting: false }, 20);
        Assert.Equal(TunnelRoute.Tunnel, manager.TunnelRoute);
        await manager.DisconnectAsync(ConnectionTrigger.Logout);
        Assert.True(manager.IsDisconnected);
    }
}
