using System.Net;
using MivoRa.Firewall;
using MivoRa.Firewall.Native;
using MivoRa.StandIns;
using static MivoRa.Firewall.FilterLayer;

namespace MivoRa.Tests.Tunnel;

public class KillSwitchTests
{
    static readonly IPAddress Hub = IPAddress.Parse("203.0.113.7"), Moved = IPAddress.Parse("203.0.113.9"), Api = IPAddress.Parse("2001:db8::5");
    const string Xray = @"C:\MivoRa\xray.exe", Service = @"C:\MivoRa\MivoRaService.exe";

    [Fact]
    public void EngagePermitsHubApiTunnelAndResolverAndSwapsTheSetInOneTransaction()
    {
        var session = new WfpSessionStandIn();
        var opened = 0;
        // Opens are counted to prove a second Engage reuses the same session.
        var firewall = new WfpFirewall(() => { opened++; return session; });
        var guard = new LoopbackGuard(Xray, [20000, 20001]);

        firewall.Engage([Hub, Api], 0x2A, guard, Service);
        Assert.True(session.HasSublayer);
        Assert.Equal(1, session.Commits);
        FilterSpec One(FilterLayer layer, Func<FilterSpec, bool> match) => Assert.Single(session.Filters, f => f.Layer == layer && match(f));
        Assert.Equal(FilterAction.Permit, One(ConnectV4, f => Hub.Equals(f.RemoteAddress)).Action);
        Assert.Equal(FilterAction.Permit, One(ConnectV6, f => Api.Equals(f.RemoteAddress)).Action);
        Assert.Equal(2, session.Filters.Count(f => f.RemoteAddress is not null));
        foreach (var layer in new[] { ConnectV4, ConnectV6 })
        {
            // The tunnel interface is permitted at weight 14 on both layers.
            Assert.Equal(14, One(layer, f => f.LocalInterface == 0x2A).Weight);
            Assert.Equal(FilterAction.Block, One(layer, f => f.ToString().EndsWith(" any")).Action);
        }
        var resolver = One(ConnectV4, f => f.App == Service);
        // The service may reach TCP port 53 on IPv4 only; no IPv6 rule is made for it.
        Assert.Equal((FilterAction.Permit, (byte?)6, (ushort?)53), (resolver.Action, resolver.Protocol, resolver.RemotePort));
        Assert.DoesNotContain(session.Filters, f => f.Layer == ConnectV6 && f.App == Service);
        Assert.Equal(16, session.Filters.Count(f => f.Layer is BindV4 or BindV6 or ListenV4 or ListenV6));

        // The hub moved: old filters go and new ones come in the same commit, on the same session.
        firewall.Engage([Moved, Api], 0x2A, guard, Service);
        Assert.Equal((1, 2), (opened, session.Commits));
        Assert.True(FilterRules.Build([Moved, Api], 0x2A, guard, Service).ToHashSet().SetEquals(session.Filters));
        // The same addresses in another order change nothing and commit nothing.
        firewall.Engage([Api, Moved], 0x2A, guard, Service);
        Assert.Equal(2, session.Commits);

        firewall.Release();
        Assert.True(session.Closed);
        Assert.Empty(session.Filters);
    }

    [Fact]
    public void FilterRulesFoldDedupeOrderWeighAndGuardPorts()
    {
        var v4 = IPAddress.Parse("198.51.100.2");
        var specs = FilterRules.Build([IPAddress.Parse("::ffff:198.51.100.2"), v4, IPAddress.Parse("10.0.0.1")], 1);
        // An IPv4-mapped IPv6 address folds to its IPv4 form, and duplicates go.
        Assert.Equal(specs, FilterRules.Build([IPAddress.Parse("10.0.0.1"), v4], 1));
        // Loopback, tunnel, DNS block, DHCP, the two addresses in ordinal order, then the block.
        Assert.Equal([15, 14, 13, 12, 12, 12, 0], specs.Where(f => f.Layer == ConnectV4).Select(f => (int)f.Weight));
        Assert.Equal([null, null, null, null, IPAddress.Parse("10.0.0.1"), v4, null], specs.Where(f => f.Layer == ConnectV4).Select(f => f.RemoteAddress));
        Assert.DoesNotContain(specs, f => f.Layer == ConnectV6 && f.RemoteAddress is not null || f.App is not null);
        // Protocol 58 is ICMPv6; local ports 133, 135 and 136 carry router solicitation and
        // neighbor solicitation and advertisement.
        Assert.Equal([133, 135, 136], specs.Where(f => f.Protocol == 58).Select(f => (int)f.LocalPort!));

        // Interface 0 is refused, as is a port above 65535.
        Assert.Throws<ArgumentOutOfRangeException>(() => FilterRules.Build([], 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => FilterRules.Build([], 1, new LoopbackGuard(Xray, [65537])));
        var guarded = FilterRules.Build([], 1, new LoopbackGuard(Xray, [443, 80, 443])).SkipWhile(f => f.Layer is ConnectV4 or ConnectV6).ToList();
        Assert.Equal(16, guarded.Count);
        // Guarded ports are deduplicated and sorted, so 80 comes first: a permit at 15 for the
        // app, then a block at 14 for all others.
        Assert.Equal("BindV4 permit 15 app=C:\\MivoRa\\xray.exe local-port=80", guarded[0].ToString());
        Assert.Equal("BindV4 block 14 local-port=80", guarded[1].ToString());
    }

    [Fact]
    public void WfpEncodingGivesEachConditionInItsLayersOwnForm()
    {
        Assert.Throws<ArgumentOutOfRangeException>(() => WfpEncoding.Layer((FilterLayer)99));
        Assert.Equal(6, new[] { ConnectV4, ConnectV6, BindV4, BindV6, ListenV4, ListenV6 }.Select(WfpEncoding.Layer).Distinct().Count());

        var v4 = Assert.Single(WfpEncoding.Conditions(new("a", ConnectV4, FilterAction.Permit, 12, RemoteAddress: IPAddress.Parse("1.2.3.4"))));
        Assert.Equal((FwpType.UInt32, 0x01020304UL), (v4.Type, v4.Value));
        var v6 = Assert.Single(WfpEncoding.Conditions(new("a", ConnectV6, FilterAction.Permit, 12, RemoteAddress: Api)));
        Assert.Equal(FwpType.ByteArray16, v6.Type);
        Assert.Equal(Api.GetAddressBytes(), v6.Bytes);
        // An IPv4 address on an IPv6 layer is refused.
        Assert.Throws<ArgumentException>(() => WfpEncoding.Conditions(new("a", ConnectV6, FilterAction.Permit, 12, RemoteAddress: Hub)));

        var all = WfpEncoding.Conditions(new("a", ConnectV4, FilterAction.Block, 1, true, 7, null, 6, 68, 53, Xray));
        // Conditions come in a fixed order: app, flags, interface, protocol, local port, remote
        // port.
        Assert.Equal([(FwpType.ByteBlob, 0UL), (FwpType.UInt32, 1UL), (FwpType.UInt64, 7UL), (FwpType.UInt8, 6UL), (FwpType.UInt16, 68UL), (FwpType.UInt16, 53UL)],
            all.Select(c => (c.Type, c.Value)));
        Assert.Equal((Xray, FwpMatch.FlagsAllSet), (all[0].App!, all[1].Match));
        Assert.Empty(WfpEncoding.Conditions(new("a", ConnectV4, FilterAction.Block, 0)));
    }
}
