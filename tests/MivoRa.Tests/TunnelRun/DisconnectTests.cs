using MivoRa.Common.Core.Networking;
using MivoRa.Tunnel.Windows;
using Xunit.Abstractions;

namespace MivoRa.Tests.TunnelRun;

public class DisconnectTests(ITestOutputHelper output)
{
    [Fact]
    public async Task Disconnect_ends_the_session_and_its_state_carries_the_end_to_release()
    {
        await using var rig = new TunnelRig(output);
        var (session, request) = rig.Request(TimeSpan.FromMinutes(5), rig.Hub.Open("reality"));
        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));
        var xray = rig.Tunnel.Hev.Socks!.Port;

        var ended = await rig.Tunnel.Connection.DisconnectAsync();
        Assert.Equal(new VpnState(VpnStatus.NotConnected, VpnError.None, session.SessionId, null, "connected/tunnel/ok", null, session.ExpiresAt), ended);
        Assert.Null(rig.Tunnel.Listeners.OwnerOf(xray));
        Assert.False(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
    }
}
