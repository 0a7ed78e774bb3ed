using System.Net;
using System.Net.Security;
using System.Text.Json;
using MivoRa.Session;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

/// <summary>The whole data plane: xray, the adapter, its routes and hev, started and
/// stopped together. The socks port and every candidate's port are reserved at startup.</summary>
public sealed class DataPlane
{
    private sealed record Resolved(TransportEndpoint Endpoint, string Address);

    private readonly DataPlaneOs os;
    private readonly TimeProvider time;
    private readonly XrayProcess xray;
    private readonly WintunAdapter adapter;
    private readonly Routes routes;
    private readonly SemaphoreSlim restarting = new(1, 1);
    private readonly Action<TunnelEndReason, string> ended;

    private TunnelConfiguration? config;
    private TransportSelection selection;
    private IReadOnlyList<string> roots = Array.Empty<string>();
    private SocksCredentials? socks;
    private HevRunner? hev;
    private volatile bool hevStarting;
    private (int Code, string Tail)? hevEarlyExit;
    public const long HevReadyMs = 10_000;
    public const long LinkPollMs = 50;
    private (long Received, long Packets, long Sent) counted;
    public string? LastFailure { get; private set; }
    public string StartStages { get; private set; } = "";
    public IReadOnlyList<Candidate> Candidates { get; private set; } = Array.Empty<Candidate>();

    public DataPlane(
        DataPlaneOs os,
        TimeProvider time,
        Action<TunnelEndReason, string> ended
    )
    {
        this.os = os;
        this.time = time;
        this.ended = ended;
        xray = new XrayProcess(
            os.Processes,
            os.Listeners,
            time,
            os.XrayPath,
            (code, tail) => ended(TunnelEndReason.Failed, $"xray exited {code}: {tail}")
        );
        adapter = os.Adapter;
        routes = new Routes(os.Ip, os.Journal);
    }

    /// <summary>The candidate the underlay sockets are pinned to; null on the direct path.</summary>
    public int? Active { get; private set; }

    /// <summary>The adapter's LUID.</summary>
    public ulong TunnelLuid => adapter.Luid;

    /// <summary>Every loopback port the backend's own sockets may ride through xray to
    /// reach a hub: the transport socks first, then each reserved candidate port.</summary>
    public IReadOnlyList<int> LoopbackPorts => socks is null
        ? Array.Empty<int>()
        : new List<int> { socks.Port }
            .Concat(Candidates.Select(c => c.Probe.Port))
            .ToArray();

    /// <summary>The xray binary the backend runs.</summary>
    public string XrayPath => os.XrayPath;

    public async Task<DataPlaneFailure?> Start(
        TunnelConfiguration configuration,
        IReadOnlyList<TransportEndpoint> endpoints,
        TransportSelection transportSelection,
        IReadOnlyList<string> verifyRoots,
        CancellationToken ct,
        Action<ulong>? adapterUp = null
    )
    {
        // Start runs once until Stop clears config; a second call without Stop would leak the
        // running processes.
        if (config is not null) throw new InvalidOperationException("data plane already started");
        // Routes and a hev left from an earlier run are cleared before anything new is set up.
        CleanStale();
        config = configuration;
        selection = transportSelection;
        roots = verifyRoots ?? Array.Empty<string>();

        var failures = new List<string>();
        var began = Async.NowMs(time);
        var stages = new List<string>();
        void Stage(string stage)
        {
            lock (stages)
            {
                stages.Add($"{stage} +{Async.NowMs(time) - began} ms");
                StartStages = string.Join(", ", stages);
            }
        }
        StartStages = "";

        // Hosts resolve before the adapter exists: afterwards a "physical" lookup would see
        // the adapter.
        List<Resolved> usable;
        // A cancelled or failed check has started nothing either, so config is cleared as below.
        try { usable = await Usable(endpoints, 0, failures, ct); }
        catch { config = null; throw; }
        Stage("endpoints checked");
        if (usable.Count == 0)
        {
            // Clearing config lets Start be called again, since nothing has been started yet.
            config = null;
            return new DataPlaneFailure(
                TunnelEndReason.ServersUnreachable,
                $"no usable endpoint: {string.Join("; ", failures)}");
        }

        // One local port for the transport socks, then one per candidate.
        var ports = XrayProcess.FreePorts(usable.Count + 1);
        socks = SocksCredentials.Random(ports[0]);
        var candidates = usable.Select((u, i) => new Candidate(
            u.Endpoint, u.Address, SocksCredentials.Random(ports[i + 1]))).ToList();
        Candidates = candidates;

        try
        {
            // The single null entry means xray is started with no candidate active, which is the
            // direct path.
            var attempts = await TunnelEndPolicy.StartDataPlane(
                new[] { (int?)null },
                async r =>
                {
                    bool result = await RunXray(r, ct);
                    Stage(result ? "xray ready" : "xray failed");
                    return result;
                },
                async () =>
                {
                    await adapter.Up(configuration.Mtu, configuration.DnsServers, ct);
                    // A baseline of the counters is taken once the adapter is up, so Counters
                    // reports traffic since this start only.
                    counted = os.Ip.Counters(WintunAdapter.Id);
                    Stage("adapter up");
                    adapterUp?.Invoke(adapter.Luid);
                    routes.Up(adapter.Luid, HubAddresses(Candidates));
                    Stage("routes up");
                    // An earlier hev may still be alive and holding the adapter's session:
                    // quit it and wait (bounded) before this hev starts.
                    await EndLeftoverHev(Stage, ct);
                    // The redactor captures the secrets as they stand now.
                    var secrets = Secrets();
                    // A death while the flag is still set is early: the link wait reports it.
                    hevStarting = true;
                    hevEarlyExit = null;
                    hev = HevRunner.Start(
                        os.Hev,
                        HevRunner.Config("MivoRa", WintunAdapter.Id, configuration.Mtu, socks),
                        time,
                        (code, tail) =>
                        {
                        string safe = secrets.Where(s => s.Length > 0)
                            .Aggregate(tail, (t, s) => t.Replace(s, "<redacted>"));
                        // While the link wait runs, a hev exit is only recorded so that HevLinkUp
                        // throws it as a setup failure; after that it ends the tunnel.
                        if (hevStarting) hevEarlyExit = (code, safe);
                        else ended(TunnelEndReason.Failed, $"hev exited {code}: {safe}");
                    });
                    Stage("hev started");
                    try
                    {
                        // The flag must release when this step ends, whatever its outcome.
                        await HevLinkUp(ct);
                        Stage("hev link up");
                    }
                    finally { hevStarting = false; }
                });
            // No successful attempt means xray never became ready; the reason is read before Stop
            // can change it.
            if (attempts.Count == 0)
            {
                var why = LastFailure;
                await Stop();
                return new DataPlaneFailure(TunnelEndReason.ServersUnreachable, "xray: " + why);
            }
            return null;
        }
        // A cancellation mid-startup stops quietly: the caller owns the disconnect state.
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            await Stop();
            throw;
        }
        // Any other failure names the stages that completed before it.
        catch (Exception exception)
        {
            await Stop();
            return new DataPlaneFailure(
                TunnelEndReason.Failed,
                $"tunnel setup: {exception.Message} [{StartStages}]");
        }
    }

    /// <summary>At most one of the backend's hev instances exists at any moment, and only it
    /// may own the adapter's session.</summary>
    private async Task EndLeftoverHev(Action<string> mark, CancellationToken ct)
    {
        // Running gives the pid of a leftover hev and a task that completes when it exits; with
        // none running there is nothing to wait for.
        if (os.Hev.Running is not (var pid, var exited)) return;
        os.Hev.Quit();
        // The wait is half of HevReadyMs, 5000 ms.
        if (!await Async.WithTimeout(time, HevReadyMs / 2, c => exited.WaitAsync(c), ct))
        {
            throw new InvalidOperationException(
                $"an earlier hev ({pid}) outlived its kill and holds the adapter's session");
        }
        mark($"earlier hev {pid} ended");
    }

    /// <summary>Waits until the adapter's link is up; fails if hev exits first or the
    /// link stays down longer than <see cref="HevReadyMs"/>.</summary>
    private async Task HevLinkUp(CancellationToken ct)
    {
        var began = Async.NowMs(time);
        while (true)
        {
            // This check comes before LinkUp, so an early exit is reported even when the link
            // happens to be up.
            if (hevEarlyExit is (var code, var tail))
                throw new InvalidOperationException($"hev exited {code} before the adapter link was up: {tail}");
            if (os.Ip.LinkUp(WintunAdapter.Id)) return;
            if (Async.NowMs(time) - began >= HevReadyMs)
                throw new InvalidOperationException(
                    $"hev did not bring the adapter link up within {HevReadyMs} ms");
            // The link is checked every 50 ms, about 200 times before the 10 000 ms limit.
            await Async.Delay(time, LinkPollMs, ct);
        }
    }

    /// <summary>Switches the active candidate by restarting xray on the already chosen
    /// endpoint/port pairs. Old sockets close with the process; the adapter and the hev
    /// process stay up.</summary>
    public async Task<bool> Activate(int? active)
    {
        // This shares the semaphore with Stop, so a switch never overlaps a teardown.
        await restarting.WaitAsync();
        try
        {
            // Config is null before Start and after Stop; there is no xray to restart then.
            if (config is null) return false;
            if (!await RunXray(active, CancellationToken.None)) return false;
            routes.SetHubs(HubAddresses(Candidates));
            return true;
        }
        finally { restarting.Release(); }
    }

    private async Task<bool> RunXray(int? active, CancellationToken ct)
    {
        // Xray is stopped and Active cleared first, so a failed restart leaves Active null and not
        // pointing to a candidate that has no running process.
        await xray.Stop();
        Active = null;
        string text;
        try
        {
            // Config and socks are set whenever this runs, by Start or under the semaphore after
            // the null check in Activate.
            text = XrayConfigBuilder.Build(config!, Candidates, socks!, active, selection, roots);
        }
        catch (ArgumentException exception)
        {
            LastFailure = "xray config: " + exception.Message;
            return false;
        }

        // The socks port first, then every candidate's port.
        var ports = new[] { socks!.Port }.Concat(Candidates.Select(c => c.Probe.Port)).ToList();
        // Secrets are passed so that xray's output can be redacted.
        if (!await xray.Run(text, ports, Secrets(), ct))
        {
            LastFailure = xray.LastFailure;
            return false;
        }
        Active = active;
        return true;
    }

    /// <summary>Every candidate's probe goes through that candidate's own loopback port.</summary>
    public Func<int, long, CancellationToken, Task<Answer>> Challenge(HubProbe probe) =>
        (i, timeoutMs, ct) => probe.Challenge(Candidates[i].Probe, Candidates[i].Endpoint.Kind, timeoutMs, ct);

    public Func<int, int, CancellationToken, Task<Bulk>> Bulk(HubProbe probe, long timeLimitMs) =>
        (i, bytes, ct) => probe.Sample(Candidates[i].Probe, Candidates[i].Endpoint.Kind, bytes, timeLimitMs, ct);

    public Func<int, CancellationToken, Task<Proof>> Prove(TunnelApi api, string country, TraceCountries traceCountries) =>
        async (i, ct) =>
        {
            var c = Candidates[i];
            // An empty DNS list is used when the plane is stopped.
            var dns = config?.DnsServers ?? ValueList.Create<string>(ReadOnlySpan<string>.Empty);
            return Proof.Of(await api.TraceOn(
                new ProofPath(c.Probe),
                async (path, host, verify, t) =>
                {
                    var address = await api.Lookup(
                        (target, token) => path.Connect(target, token),
                        dns, host, t);
                    return address is null ? null
                        : path.Client(host, address, Timeout.InfiniteTimeSpan, verify);
                },
                country, traceCountries.Of(c.Endpoint.Id), ct));
        };

    /// <summary>The key of the current physical network, or null when there is none.</summary>
    public Func<Task<string?>> NetworkKey(TransportMemory memory, TransportSelection p) => () =>
    {
        // The adapter's LUID is passed so the tunnel itself is not taken as the physical network.
        if (os.Physical.Current(adapter.Luid) is not { } access) return Task.FromResult<string?>(null);
        return Task.FromResult(memory.Key(access, p));
    };

    /// <summary>The switcher rebuilds its candidate list when the profile's endpoint set
    /// changes; the new set is resolved and checked through the same Usable startup used.</summary>
    public async Task<IReadOnlyList<TransportEndpoint>?> Rebuild(
        IReadOnlyList<TransportEndpoint> endpoints)
    {
        // The adapter's LUID is passed so hosts resolve over the physical network and not through
        // the tunnel.
        var usable = await Usable(endpoints, adapter.Luid, new List<string>(), CancellationToken.None);
        if (usable.Count == 0) return null;
        // Candidates are keyed on endpoint id and address, so an endpoint that resolves to a new
        // address counts as new.
        var kept = Candidates.ToDictionary(c => (c.Endpoint.Id, c.Address), c => c.Probe);
        // Pairs that survive keep their credentials and port; new pairs get fresh ports.
        var fresh = new Queue<int>(XrayProcess.FreePorts(usable.Count));
        var list = usable.Select(u => new Candidate(
            u.Endpoint,
            u.Address,
            kept.TryGetValue((u.Endpoint.Id, u.Address), out var old) ? old : SocksCredentials.Random(fresh.Dequeue()))).ToList();
        // Route both the old and the new hubs.
        routes.SetHubs(HubAddresses(Candidates).Concat(HubAddresses(list)));
        Candidates = list;
        return list.Select(c => c.Endpoint).ToList();
    }

    /// <summary>The tail of xray's and hev's output, with every secret redacted.</summary>
    public string RuntimeOutput()
    {
        // Before Start or after Stop there are no secrets to redact, so no output is given.
        if (config is null || socks is null) return "";
        var secrets = Secrets();
        string Redact(string text) => secrets.Where(s => s.Length > 0)
            .Aggregate(text.Trim(), (t, secret) => t.Replace(secret, "<redacted>"));
        return $"xray: {Redact(xray.OutputTail)} | hev: {Redact(os.Hev.OutputTail)}";
    }

    public void NetworkChanged() => routes.Rehome();

    public (long Received, long Packets, long Sent) Counters()
    {
        // A LUID of 0 means the adapter is not up and there is no baseline to subtract.
        if (adapter.Luid == 0) return (0, 0, 0);
        var now = os.Ip.Counters(WintunAdapter.Id);
        return (now.Received - counted.Received, now.Packets - counted.Packets, now.Sent - counted.Sent);
    }

    /// <summary>Stops hev, xray, the routes and the adapter, in that order.</summary>
    public async Task Stop()
    {
        // Stop holds the same semaphore as Activate, so xray is not restarted during teardown.
        await restarting.WaitAsync();
        try
        {
            var pendingHev = hev;
            if (pendingHev is not null)
            {
                // Hev is cleared before the await, so a second Stop does not stop it twice.
                hev = null;
                await pendingHev.Stop();
            }
            await xray.Stop();
            Active = null;
            routes.Down();
            adapter.Down();
            // The hev process record is cleared after the adapter is down, so the next Start finds
            // no leftover.
            os.Hev.Clear();
            config = null;
            socks = null;
            Candidates = Array.Empty<Candidate>();
        }
        finally { restarting.Release(); }
    }

    private void CleanStale()
    {
        routes.CleanStale();
        os.Hev.Clear();
    }

    private async Task<List<Resolved>> Usable(
        IReadOnlyList<TransportEndpoint> endpoints,
        ulong tunnel,
        List<string> failures,
        CancellationToken ct
    )
    {
        // Every host resolves concurrently.
        var resolved = await Task.WhenAll(endpoints.Select(e => os.Physical.Resolve(e.Host, tunnel, ct)));
        var usable = new List<Resolved>();
        for (var i = 0; i < endpoints.Count; i++)
        {
            var e = endpoints[i];
            var address = resolved[i];
            if (address is null)
            {
                failures.Add($"{e.Id}: {e.Host} not resolved");
                continue;
            }
            try
            {
                // Check reads config, so Usable runs only after Start has set it.
                XrayConfigBuilder.Check(config!, e, address.ToString(), selection);
                usable.Add(new Resolved(e, address.ToString()));
            }
            catch (ArgumentException exception)
            {
                failures.Add($"{e.Id}: {exception.Message}");
            }
        }
        return usable;
    }

    private static IEnumerable<IPAddress> HubAddresses(IEnumerable<Candidate> candidates) =>
        candidates.Select(c => IPAddress.Parse(c.Address)).Where(a => !IPAddress.IsLoopback(a));

    /// <summary>
    /// Empty strings are filtered by the redactors, since replacing an empty string would throw.
    /// </summary>
    private List<string> Secrets() => new List<string> { config!.CredentialId, socks!.Username, socks.Password }
        .Concat(Candidates.SelectMany(c => new[] { c.Probe.Username, c.Probe.Password })).ToList();
}
