using System.Net;
using System.Text;
using MivoRa.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.Vpn.Common;
using Xunit.Abstractions;

namespace MivoRa.Tests.TunnelRun;

public class ConnectTests(ITestOutputHelper output)
{
    [Fact]
    public async Task Connect_races_past_a_silent_hub_proves_the_exit_and_carries_traffic()
    {
        // dead: 1 puts one silent hub in the race, which the connect must get past.
        await using var rig = await TunnelRig.StartAsync(output, TimeSpan.FromMinutes(5), dead: 1);
        var request = await rig.Request();
        var session = rig.World.State.Leases.Issued.Single();

        // A null result means the connect did not end.
        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));
        var connected = await rig.Until(s => s.Status == VpnStatus.FullyConnected);
        Assert.Equal((session.SessionId, "de"), (connected.SessionId, connected.CountryCode));
        // The first state reported is Connecting, before FullyConnected.
        Assert.Equal(VpnStatus.Connecting, rig.States[0].Status);

        // An app's request through the tunnel leaves by the session's exit and is counted.
        var trace = new Uri(rig.World.Server.Trace.Url);
        await using var stream = await rig.Tunnel.Hev.Connect(new IPEndPoint(IPAddress.Loopback, trace.Port), CancellationToken.None);
        await stream.WriteAsync(Encoding.ASCII.GetBytes($"GET {trace.PathAndQuery} HTTP/1.1\r\nHost: x\r\n\r\n"));
        var page = await new StreamReader(stream).ReadToEndAsync();
        Assert.Contains($"ip={session.Exit}\nloc=de", page);
        // The page came back through the tunnel, so received bytes must cover at least its length.
        Assert.True(rig.Tunnel.Connection.NetworkTraffic.BytesReceived >= (ulong)page.Length);
    }

    [Fact]
    public async Task Connect_with_no_hub_answering_ends_as_servers_unreachable()
    {
        // Both hubs are silent and live is false, so no candidate can answer.
        await using var rig = await TunnelRig.StartAsync(output, TimeSpan.FromMinutes(5), dead: 2, live: false);

        var ended = await rig.Tunnel.Connection.ConnectAsync(await rig.Request(), CancellationToken.None);
        Assert.Equal(TunnelErrors.Of(TunnelEndReason.ServersUnreachable), ended!.Error);
        Assert.Equal(VpnStatus.NotConnected, ended.Status);
    }
}
