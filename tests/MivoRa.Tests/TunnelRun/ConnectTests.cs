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
        await using var rig = new TunnelRig(output);
        var (session, request) = rig.Request(TimeSpan.FromMinutes(5), TunnelRig.Dead(), rig.Hub.Open("reality"));

        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));
        var connected = await rig.Until(s => s.Status == VpnStatus.FullyConnected);
        Assert.Equal((session.SessionId, "DE"), (connected.SessionId, connected.CountryCode));
        Assert.Equal(VpnStatus.Connecting, rig.States[0].Status);

        // An app's request through the tunnel leaves by the session's exit and is counted.
        var trace = new Uri(rig.Trace.Url);
        await using var stream = await rig.Tunnel.Hev.Connect(new IPEndPoint(IPAddress.Loopback, trace.Port), CancellationToken.None);
        await stream.WriteAsync(Encoding.ASCII.GetBytes($"GET {trace.PathAndQuery} HTTP/1.1\r\nHost: x\r\n\r\n"));
        var page = await new StreamReader(stream).ReadToEndAsync();
        Assert.Contains($"ip={session.Exit}\nloc=DE", page);
        Assert.True(rig.Tunnel.Connection.NetworkTraffic.BytesReceived >= (ulong)page.Length);
    }

    [Fact]
    public async Task Connect_with_no_hub_answering_ends_as_servers_unreachable()
    {
        await using var rig = new TunnelRig(output);
        var (_, request) = rig.Request(TimeSpan.FromMinutes(5), TunnelRig.Dead(), TunnelRig.Dead());

        var ended = await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None);
        Assert.Equal(TunnelErrors.Of(TunnelEndReason.ServersUnreachable), ended!.Error);
        Assert.Equal(VpnStatus.NotConnected, ended.Status);
    }
}
