using System.Diagnostics;
using MivoRa.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.Vpn.Common;
using Xunit.Abstractions;

namespace MivoRa.Tests.TunnelRun;

public class KeepTests(ITestOutputHelper output)
{
    [Fact]
    public async Task Keep_renews_the_lease_before_it_ends_and_a_killed_xray_ends_the_tunnel()
    {
        await using var rig = await TunnelRig.StartAsync(output, TimeSpan.FromSeconds(10));
        var request = await rig.Request();
        var session = rig.World.State.Leases.Issued.Single();
        var issuedUntil = session.ExpiresAt;
        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));

        for (var i = 0; i < 100 && session.ExpiresAt == issuedUntil; i++) await Task.Delay(50);
        Assert.True(session.ExpiresAt > issuedUntil);

        Process.GetProcessById(rig.Tunnel.Listeners.OwnerOf(rig.Tunnel.Hev.Socks!.Port)!.Value).Kill();
        var ended = await rig.Until(s => s.Status == VpnStatus.NotConnected);
        Assert.Equal((TunnelErrors.Of(TunnelEndReason.Failed), "connected/tunnel/failed"), (ended.Error, ended.End));
    }

    [Fact]
    public async Task Keep_ends_the_session_when_the_renewal_is_refused_as_not_found()
    {
        await using var rig = await TunnelRig.StartAsync(output, TimeSpan.FromSeconds(10));
        var request = await rig.Request();
        Assert.Null(await rig.Tunnel.Connection.ConnectAsync(request, CancellationToken.None));
        rig.World.State.Leases.End(request.Configuration.SessionId);

        var ended = await rig.Until(s => s.Status == VpnStatus.NotConnected);
        // The server ended it: the lease is not released, so no end summary is carried.
        Assert.Equal((TunnelErrors.Of(TunnelEndReason.SessionEnded), null), (ended.Error, ended.End));
    }
}
