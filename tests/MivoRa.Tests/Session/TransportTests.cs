using System.Text.Json.Nodes;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;
using static MivoRa.Tests.Session.SessionData;
using NetworkBlock = MivoRa.Session.Vpn.NetworkBlock;

namespace MivoRa.Tests.Session;

public class TransportTests
{
    [Fact]
    public void BuildGivesAnInboundPerCandidateAndRoutesTheMainOneToTheActive()
    {
        var xhttp = new TransportEndpoint("b", "xhttp", "hub.test", 8443, "sni.test", path: "/x", certSha256: [new string('a', 64)]);
        var config = Config([Reality("a"), xhttp]);
        Candidate[] candidates = [new(Reality("a"), "127.0.0.2", new(20001, "u1", "p1")), new(xhttp, "127.0.0.3", new(20002, "u2", "p2"))];
        JsonNode Build(int? active) =>
            JsonNode.Parse(XrayConfigBuilder.Build(config, candidates, new SocksCredentials(20000, "user", "pass"), active, null))!;
        string Main(JsonNode json) => (string)json["routing"]!["rules"]!.AsArray()
            .Single(r => r!["inboundTag"]?[0]?.ToString() == "socks-in")!["outboundTag"]!;

        var json = Build(1);
        var inbounds = json["inbounds"]!.AsArray();
        // Main SOCKS inbound first, then one probe inbound per candidate on that candidate's own
        // port.
        Assert.Equal(["socks-in:20000", "probe-c0:20001", "probe-c1:20002"], inbounds.Select(i => $"{i!["tag"]}:{i["port"]}"));
        Assert.Equal("p2", (string?)inbounds[2]!["settings"]!["accounts"]![0]!["pass"]);
        var outbounds = json["outbounds"]!.AsArray();
        // The block outbound comes first, then one outbound per candidate tagged c0, c1 in
        // candidate order.
        Assert.Equal(["block:blackhole", "c0:vless", "c1:vless"], outbounds.Select(o => $"{o!["tag"]}:{o["protocol"]}"));
        var vnext = outbounds[1]!["settings"]!["vnext"]![0]!;
        // The outbound dials the candidate's address, not the endpoint host.
        Assert.Equal("127.0.0.2", (string?)vnext["address"]);
        Assert.Equal(config.CredentialId, (string?)vnext["users"]![0]!["id"]);
        Assert.Equal("xtls-rprx-vision", (string?)vnext["users"]![0]!["flow"]);
        Assert.Equal(new string('a', 64), (string?)outbounds[2]!["streamSettings"]!["tlsSettings"]!["pinnedPeerCertSha256"]);
        Assert.Equal("c1", Main(json));
        Assert.Equal("block", Main(Build(null)));
        // Index 2 is past the two candidates and is refused.
        Assert.Throws<ArgumentException>(() => Build(2));
    }

    [Fact]
    public async Task RaceWinsOnTheLowestUsableCandidateWithinGraceAndRankOrdersBySpeed()
    {
        // Candidate 0 fails at once, 1 is verified after 50 ms, 2 at once; 1 must win as the
        // lowest usable index within grace although 2 answers first.
        async Task<Answer> Challenge(int i, CancellationToken ct)
        {
            if (i == 1) await Task.Delay(50, ct);
            return new Answer(i == 0 ? Outcome.BadMac : Outcome.Verified, ExitState.Available);
        }
        using var timeout = new CancellationTokenSource(10_000);

        // Wide margins: a busy test host may hold a continuation for a while.
        var policy = Selection() with { GraceMs = 2000, ChallengeTimeoutMs = 5000 };
        var race = await TransportSelector.RunRace(3, false, policy, TimeProvider.System, Challenge, CancellationToken.None, timeout.Token);

        Assert.Equal(1, race.Winner);
        Assert.Equal([0], race.Failed());
        Assert.Equal([1, 2], race.Answered().Order());
        Sample[] samples = [new("slow", 0, true, 10, 500), new("far", 1, true, 80, 5000), new("near", 2, true, 20, 2000),
            new("unmeasured", 3, true, 5, null), new("slower", 4, true, 10, 100), new("failed", 5, false, 1, 9000)];
        // The failed sample is dropped and the unmeasured one goes last.
        Assert.Equal(["near", "far", "slow", "slower", "unmeasured"], TransportSelector.Rank(samples, 1000).Select(s => s.Id));
    }

    [Fact]
    public void SelectionAndSettingsReportProblemsAndFallBackToTheStoredCopy()
    {
        var good = Selection();
        Assert.Empty(good.Problems());
        // One out-of-range value can raise several keys: 17 candidates breaks both the candidate
        // cap and race concurrency.
        Assert.Equal(["race_concurrency", "max_candidates"], (good with { MaxCandidates = 17 }).Problems());
        Assert.Equal(["give_up_ms", "direct_retry_waits_ms", "hy2_idle_timeout_active_ms"],
            (good with { GiveUpMs = 2000, DirectRetryWaitsMs = [2000, 1000], Hy2KeepAliveMs = 4000 }).Problems());

        var problems = new List<string>();
        string? stored = null;
        // A valid fresh copy is returned as is and stored.
        Assert.Same(good, TransportSelection.Resolve(good, null, s => stored = s, problems.Add));
        Assert.Empty(problems);
        var bad = good with { MaxCandidates = 2 };
        // An invalid fresh copy is reported and the stored one used, without storing again.
        Assert.Equal(good, TransportSelection.Resolve(bad, stored, _ => Assert.Fail("stored"), problems.Add));
        Assert.Equal(["transport_selection out of range: max_candidates"], problems);
        // A torn stored copy cannot stand in, so nothing is returned.
        Assert.Null(TransportSelection.Resolve(bad, "{torn", _ => { }, problems.Add));
        Assert.Null(TransportSelection.Resolve(null, ApiJson.Encode(bad), _ => { }, problems.Add)); // stored copies are checked again
        Assert.Equal(4, problems.Count);
        Assert.StartsWith("no valid transport_selection", problems[3]);

        Assert.Empty(TunnelSettings.Shipped.Problems(null));
        Assert.Equal(["echo_timeout_ms"], TunnelSettings.Shipped.Problems(5000));
        var fresh = TunnelSettings.Shipped with { RenewBackoffMinMs = 2000 };
        Assert.Same(fresh, TunnelSettings.Resolve(fresh, null, 20000, s => stored = s, problems.Add));
        Assert.Equal(fresh, TunnelSettings.Resolve(fresh with { LeaseGraceMs = 1 }, stored, 20000, _ => { }, problems.Add));
        // The stored copy fails the check against 5000, so the shipped timings are used.
        Assert.Same(TunnelSettings.Shipped, TunnelSettings.Resolve(null, stored, 5000, _ => { }, problems.Add));
        Assert.Equal(["tunnel out of range: lease_grace_ms", "no valid tunnel settings: connecting with the shipped timings"], problems[4..]);
    }

    [Fact]
    public void RenewalReplyExtendsEndsOrStaysTransient()
    {
        static string Expires(DateTimeOffset at) => $"{{\"expires_at\":\"{at:O}\"}}";
        static string Error(string code) => $"{{\"error\":{{\"code\":\"{code}\"}}}}";
        var date = Now;

        var extended = Assert.IsType<Renewal.Extended>(RenewalPolicy.Classify(200, Expires(date.AddSeconds(90)), date, 5000));
        // 90 seconds to expiry after 5000 ms already elapsed: 5000 + 90_000 = 95_000.
        Assert.Equal(95_000, extended.DeadlineElapsedMs);
        var capped = Assert.IsType<Renewal.Extended>(RenewalPolicy.Classify(200, Expires(date.AddDays(2)), date, 0));
        // An expiry two days out is capped at ManifestEntries.MaxLease.
        Assert.Equal(date + ManifestEntries.MaxLease, capped.ExpiresAt);
        Assert.Equal(new Renewal.Ended(TunnelEndReason.SessionEnded), RenewalPolicy.Classify(404, Error("not_found"), date, 0));
        Assert.Equal(new Renewal.Ended(TunnelEndReason.AccessEnded), RenewalPolicy.Classify(403, Error("account_banned"), date, 0));
        // With no reply date the extension cannot be timed, so the reply is transient.
        Assert.IsType<Renewal.Transient>(RenewalPolicy.Classify(200, Expires(date), null, 0));
        // Status and code must agree: mismatches, a redirect, a server error and broken JSON are
        // all transient.
        foreach (var (status, body) in new[] { (200, "{"), (403, Error("not_found")), (404, Error("no_access")), (302, Error("not_found")), (500, "") })
            Assert.IsType<Renewal.Transient>(RenewalPolicy.Classify(status, body, date, 0));
    }

    [Fact]
    public void EndPolicyMapsReasonsToPhaseMessageLeaseAndRefusal()
    {
        Assert.Equal("session_not_ready", TunnelEndPolicy.Wire(TunnelEndReason.SessionNotReady));
        Assert.Equal(ConnectionPhase.Failed, TunnelEndPolicy.Phase(TunnelEndReason.ExitUnavailable));
        Assert.Equal(ConnectionPhase.Disconnected, TunnelEndPolicy.Phase(TunnelEndReason.Revoked));
        Assert.Equal("error_network_path_blocked", TunnelEndPolicy.Message(TunnelEndReason.ServersUnreachable, NetworkBlock.DnsRedirection, 1));
        Assert.Equal("error_network_blocked", TunnelEndPolicy.Message(TunnelEndReason.ServersUnreachable, NetworkBlock.DnsRedirection));
        Assert.Equal("error_servers_unreachable", TunnelEndPolicy.Message(TunnelEndReason.ServersUnreachable));
        Assert.Null(TunnelEndPolicy.Message(TunnelEndReason.UserDisconnected));
        Assert.Equal(NetworkBlock.None, TunnelEndPolicy.Block(TunnelEndReason.ServersUnreachable, () => NetworkBlock.DnsRedirection, 1));
        // An expired lease is not released; an end with no reason releases it.
        Assert.False(TunnelEndPolicy.ReleasesLease(TunnelEndReason.LeaseExpired));
        Assert.True(TunnelEndPolicy.ReleasesLease(null));
        Assert.False(TunnelEndPolicy.Notifies(TunnelEndReason.Revoked));
        Assert.Equal([TunnelEndReason.SessionNotReady, TunnelEndReason.LeaseExpired, TunnelEndReason.SessionEnded],
            new[] { "pending", "expired", "revoked" }.Select(TunnelEndPolicy.NotReady));
        Assert.Equal("connecting/start/failed", TunnelEndPolicy.ClientEnd(false, null, null, new string('f', 32))!.End);
        var ok = TunnelEndPolicy.ClientEnd(true, TunnelEndReason.UserDisconnected, null, new string('0', 32))!;
        Assert.Equal(("connected/tunnel/ok", null), (ok.End, ok.Failure));
        // not signed in on this side (no request id): the attempt records nothing
        Assert.Null(PreTunnelAttempt.Result(new ApiException(401, "unauthenticated", "Not signed in", null!), true));

        var request = new TunnelRequest(Config([Reality("a")]), [], 1000);
        // Deadline 1000: at 999 there is no refusal, at 1000 the lease counts as expired.
        Assert.Null(TunnelEndPolicy.Refusal(request, 999));
        Assert.Equal("lease_expired", TunnelEndPolicy.Refusal(request, 1000).Result);
        Assert.Equal("missing_configuration", TunnelEndPolicy.Refusal(request with { Configuration = Config([]) }, 0).Result);
        Assert.Equal("invalid_configuration", TunnelEndPolicy.Refusal(request with { Configuration = Config([]) with { Version = 2 } }, 0).Result);
    }
}
