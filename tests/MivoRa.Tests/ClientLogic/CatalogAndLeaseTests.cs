using System.Text.Json;
using Autofac;
using MivoRa.Client.Logic.Auth.Connections;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Client.Logic.Searches.Contracts;
using MivoRa.Client.Logic.Servers.Contracts;
using MivoRa.Client.Logic.Servers.Contracts.Messages;
using MivoRa.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.ClientLogic;

/// The catalog, the search over it, and tunnel leases, through the client's container against the stand-in.
public class CatalogAndLeaseTests
{
    [Fact]
    public async Task CatalogFillsTheServersAndSearchFindsByCodeAndName()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        var changed = Messages<ServerListChangedMessage>(client);
        var outdated = Messages<ClientOutdatedMessage>(client);
        var search = client.Resolve<IGlobalSearch>();
        Assert.Empty(search.Search("de"));

        await SignInTests.SignInAsync(world, client, "hal@example.com");
        Assert.Equal(["de", "nl", "fr"], client.Resolve<IServersLoader>().GetCountries().Select(c => c.Code));
        Assert.Single(changed);
        Assert.Equal("de", Assert.Single(search.Search(" DE ")).Code);
        Assert.Equal("nl", Assert.Single(search.Search("nether")).Code);
        Assert.Empty(search.Search("   "));
        Assert.Empty(outdated);

        world.State.MinVersion = "99.0";
        await client.Resolve<CatalogService>().RefreshAsync(default);
        Assert.Single(outdated);
        Assert.Single(changed); // the same list again is no change
    }

    [Fact]
    public async Task LeaseGoesActiveWithVouchedEndpointsOnly()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        await SignInTests.SignInAsync(world, client, "ida@example.com");
        var source = client.Resolve<ITunnelRequestSource>();
        var rogue = new TransportEndpoint("rogue", "reality", "127.0.0.1", 443, "standin.invalid", serverPublicKey: new string('B', 43));
        world.State.Unlisted["de"] = [rogue];

        TunnelRequest request = await source.CreateAsync("de", default);
        Assert.Equal(world.State.Endpoints["de"], request.Configuration.Endpoints);
        Assert.Equal("active", world.State.Connections[request.Configuration.SessionId].State);
        Assert.NotNull(request.Manifest);

        // A country served only on endpoints the manifest does not list is refused, and its lease goes back.
        world.State.Unlisted["nl"] = [rogue with { Id = "nl-rogue" }];
        world.State.Endpoints["nl"].Clear();
        var refused = await Assert.ThrowsAsync<ConnectFailedException>(() => source.CreateAsync("nl", default));
        Assert.Equal(VpnError.NotReady, refused.Error);
        await Until(() => world.State.Connections.Values.Any(c => c.Config.CountryCode == "nl" && c.State == "deleted"));

        Assert.Equal(VpnError.Server, (await Assert.ThrowsAsync<ConnectFailedException>(() => source.CreateAsync("xx", default))).Error);
        Assert.Equal(VpnError.NoServer, (await Assert.ThrowsAsync<ConnectFailedException>(() => source.CreateAsync("fr", default))).Error);
    }

    [Fact]
    public async Task ReleaseDeletesTheLeaseAndOneKeptOfflineGoesOutOnceBack()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        await SignInTests.SignInAsync(world, client, "jo@example.com");
        var source = client.Resolve<ITunnelRequestSource>();
        var releases = client.Resolve<LeaseReleases>();

        var first = (await source.CreateAsync("de", default)).Configuration;
        await releases.ReleaseAsync(first.SessionId, first.ExpiresAt, ClientEnd.Of("connected/tunnel/ok", null)!);
        Assert.Equal(("deleted", "connected/tunnel/ok"), (world.State.Connections[first.SessionId].State, world.State.Connections[first.SessionId].End));

        var second = (await source.CreateAsync("de", default)).Configuration;
        await world.Server.StopAsync();
        await releases.ReleaseAsync(second.SessionId, second.ExpiresAt, ClientEnd.Of("connected/tunnel/ok", null)!);
        string kept = File.ReadAllText(Path.Combine(world.Root, "Storage", "LeaseReleases.json"));
        Assert.Contains(second.SessionId, JsonDocument.Parse(kept).RootElement.EnumerateObject().Select(p => p.Name));
        Assert.Equal("active", world.State.Connections[second.SessionId].State);

        await world.Server.StartAsync();
        await releases.RetryAsync();
        Assert.Equal("deleted", world.State.Connections[second.SessionId].State);
        Assert.Equal("{}", File.ReadAllText(Path.Combine(world.Root, "Storage", "LeaseReleases.json")));
    }
}
