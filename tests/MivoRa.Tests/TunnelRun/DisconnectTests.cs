using MivoRa.Common.Core.Networking;
using MivoRa.Tunnel.Windows;
using Xunit.Abstractions;

namespace MivoRa.Tests.TunnelRun;

public class DisconnectTests(ITestOutputHelper output)
{
    [Fact]
    public async Task Disconnect_ends_the_session_and_its_state_carries_the_end()
    {
        await using var rig = await TunnelRig.StartAsync(output, TimeSpan.FromMinutes(5));
        var request = await rig.Request();
        var id = request.Configuration.SessionId;
        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));
        var xray = rig.Tunnel.Hev.Socks!.Port;

        var ended = await rig.Tunnel.Connection.DisconnectAsync();
        Assert.Equal(new VpnState(VpnStatus.NotConnected, VpnError.None, id, null, "connected/tunnel/ok", null, request.Configuration.ExpiresAt), ended);
        Assert.Null(rig.Tunnel.Listeners.OwnerOf(xray));
        Assert.False(rig.Tunnel.Ip.LinkUp(WintunAdapter.Id));
    }
}
