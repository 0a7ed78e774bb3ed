/*
 * Runs one Windows tunnel session from start to stop. ConnectAsync adopts any manifest handed over
 * and checks the end policy. It then resolves transport selection and tunnel settings from served
 * or stored JSON, starts a DataPlane and drives a TransportSupervisor wired to the session links,
 * and starts Maintain once the connection is up. Connect fills plane, links, supervisor, memory
 * and selection, and the failure report, network-change handling and firewall engagement read them
 * afterwards. The life token cancels all work, and Ended records the first end reason before
 * cancelling it. Teardown stops the plane, releases the firewall and flushes the memory.
 */
using MivoRa.Firewall;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;
using System.Net;
using System.Threading.Channels;

namespace MivoRa.Tunnel.Windows
{
    public sealed partial class TunnelSession
    {
        /// <summary>
        /// Only candidate endpoints whose Kind appears here are kept as usable in Connect.
        /// </summary>
        public static readonly IReadOnlyList<string> Kinds = ["reality", "xhttp"];
        /// <summary>
        /// Delay in milliseconds between traffic-counter samples taken by Sample.
        /// </summary>
        public const long TrafficSampleMs = 2_000;

        /// <summary>
        /// Names of files under parts.StateDirectory, read by Stored and written by Store when
        /// selection or settings are resolved.
        /// </summary>
        public const string SelectionFile = "transport-selection.json";
        public const string TunnelFile = "tunnel-settings.json";

        readonly TunnelRequest request;
        readonly SessionParts parts;
        /// <summary>
        /// Receives phase changes: Connecting when ConnectAsync begins, and Connected once the
        /// supervisor reports Up.
        /// </summary>
        readonly Action<ConnectionPhase, TunnelEndReason?, string> publish;
        /// <summary>
        /// Session-wide cancellation, set by StopAsync, CancelFailureReport and Ended, and linked
        /// into every connect attempt.
        /// </summary>
        readonly CancellationTokenSource life = new();
        readonly NetworkChanges changes = new();
        /// <summary>
        /// Capacity one with DropOldest, so writes never block and repeated stall signals collapse
        /// into a single pending wake for AwaitWake.
        /// </summary>
        readonly Channel<bool> stalls = Channel.CreateBounded<bool>(new BoundedChannelOptions(1)
        {
            FullMode = BoundedChannelFullMode.DropOldest
        });
        /// <summary>
        /// Holds manifest wakes for AwaitWake, coalesced to one pending signal the same way as
        /// stalls.
        /// </summary>
        readonly Channel<bool> manifests = Channel.CreateBounded<bool>(new BoundedChannelOptions(1)
        {
            FullMode = BoundedChannelFullMode.DropOldest
        });
        /// <summary>
        /// Grows with each Engage and is never cleared, so addresses of candidates from earlier
        /// builds stay on the firewall allow list.
        /// </summary>
        readonly HashSet<IPAddress> hubs = [];
        readonly TraceCountries traceCountries;

        (TunnelEndReason Reason, string Diagnostic)? endedBy;
        DataPlane? plane;
        ISessionLinks? links;
        TransportSupervisor? supervisor;
        TransportMemory? memory;
        Task? running;
        /// <summary>
        /// Starts completed so ReportFailedConnect can await it even when no supervisor report was
        /// started.
        /// </summary>
        Task startReport = Task.CompletedTask;
        /// <summary>
        /// Volatile because the flag is set on the connect path and read later by the report
        /// delegate handed to the supervisor.
        /// </summary>
        volatile bool connected;
        volatile bool everConnected;
        DateTimeOffset leaseEnd;
        IReadOnlyList<IPAddress> apiAddresses = [];
        TransportSelection? selection;
        /// <summary>
        /// Holds the latest diagnostic given to Fail, and is appended to connect failures so they
        /// also carry the last recorded cause.
        /// </summary>
        string lastFailure = "no attempt made";

        public TunnelConfiguration Configuration => request.Configuration;
        public bool EverConnected => everConnected;
        public Observation? Furthest => memory?.FurthestFailure;
        public string? StartResult { get; private set; }
        public int EgressUnanswered { get; private set; }
        public Task FailureReport { get; private set; } = Task.CompletedTask;
        public DateTimeOffset LeaseEnd => leaseEnd;

        /// <summary>
        /// Cancels life, which also stops any connect attempt or maintenance in progress, not only
        /// the report.
        /// </summary>
        public void CancelFailureReport() => life.Cancel();

        public TunnelSession(TunnelRequest request, SessionParts parts,
            Action<ConnectionPhase, TunnelEndReason?, string> publish)
        {
            this.request = request;
            this.parts = parts;
            this.publish = publish;
            traceCountries = new TraceCountries(request.Configuration.Endpoints);
            // The lease begins at the configured expiry; Renew logs this value as the previous
            // end.
            leaseEnd = request.Configuration.ExpiresAt;
        }

        public (long Down, long Up) Traffic
        {
            get
            {
                var p = plane;
                // Counters yields down, packets and up, and packets are dropped here; before a
                // plane exists the result is (0, 0).
                var (down, _, up) = p is null ? (0L, 0L, 0L) : p.Counters();
                return (down, up);
            }
        }

        /// <summary>
        /// Entry, hub, kind and route appear only once the supervisor has a current entry.
        /// </summary>
        public string Identity =>
            $"session={request.Configuration.SessionId} country={request.Configuration.CountryCode}" +
            $"{(supervisor?.CurrentEntry is { } e ? $" entry={e.Id} hub={e.Hub} kind={e.Kind} route={e.Route}" : "")}";

        public async Task<(TunnelEndReason Reason, string Diagnostic)?>
            ConnectAsync(CancellationToken attempt)
        {
            // Linked, so either the caller's attempt token or the session's life token stops
            // connecting.
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(attempt, life.Token);
            var ct = linked.Token;
            publish(ConnectionPhase.Connecting, null, null);
            (TunnelEndReason Reason, string Diagnostic)? down;

            try
            {
                down = await Connect(ct);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // If life was cancelled with an end reason recorded while the caller's token was
                // not, that reason is returned; otherwise the cancellation is rethrown.
                await Teardown();
                if (!attempt.IsCancellationRequested && endedBy is { } by) return by;
                throw;
            }
            catch (Exception e)
            {
                // Any other exception becomes a Failed end, with lastFailure appended as context.
                down = (TunnelEndReason.Failed, $"tunnel start: {e.Message}; {lastFailure}");
            }

            if (down is not null)
            {
                await Teardown();
                var (reason, diagnostic) = down.Value;
                parts.Log($"tunnel did not come up: {reason}: {diagnostic} ({Identity})", true);
                // Started without being awaited and exposed through FailureReport, so the caller
                // decides whether to wait for it.
                FailureReport = ReportFailedConnect();
                return down;
            }

            // Null means the tunnel came up and maintenance is running.
            return null;
        }

        public async Task StopAsync()
        {
            life.Cancel();
            // When a maintenance task exists, stopping waits for it instead of tearing down here.
            if (running is { } r) await r;
            else await Teardown();
        }

        public async Task NetworkChangedAsync()
        {
            var p = plane;
            var l = links;
            // Ignored before Connect has built the plane and links, or once the session is
            // cancelled.
            if (p is null || l is null || life.IsCancellationRequested) return;

            try
            {
                p.NetworkChanged();
                // API addresses are re-resolved before re-engaging so the firewall allow list
                // follows the new network.
                apiAddresses = await l.ResolveApi(life.Token);
                Engage(p.TunnelLuid);
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                Fail($"network change: {e.Message}");
            }

            // Signalled even after a failure, which lets AwaitWake return NetworkChanged.
            changes.Changed();
        }

        async Task<(TunnelEndReason Reason, string Diagnostic)?> Connect(CancellationToken ct)
        {
            var time = parts.Time;
            var config = request.Configuration;
            var begun = Async.NowMs(time);
            Adopt(request.Manifest);
            // The policy can refuse from the request and start time alone; its result code is kept
            // in StartResult.
            if (TunnelEndPolicy.Refusal(request, begun) is { } refusal)
            {
                StartResult = refusal.Result;
                return (TunnelEndReason.Failed, refusal.Diagnostic);
            }

            // Prefers the served selection and falls back to the stored file; null means neither
            // gave valid parameters.
            var selection = this.selection = TransportSelection.Resolve(request.Selection, Stored(SelectionFile),
                json => Store(SelectionFile, json), Fail);
            if (selection is null)
            {
                StartResult = "missing_configuration";
                return (TunnelEndReason.Failed, "no valid transport selection parameters (none served, none stored)");
            }
            var settings = TunnelSettings.Resolve(request.Tunnel, Stored(TunnelFile), selection.GiveUpMs,
                json => Store(TunnelFile, json), Fail);
            // The memory file sits in the state directory, and EndVisits runs on it right after
            // construction.
            var memory = this.memory = new TransportMemory(Path.Combine(parts.StateDirectory, "transport-memory.json"),
                WallMs, () => true, null, null, !request.Restore, selection.LivenessIntervalMs);
            memory.EndVisits();
            var usable = TransportKinds.Usable(selection.Candidates(config.Endpoints))
                .Where(e => Kinds.Contains(e.Kind)).ToList();

            // Passing Ended lets the data plane end the session, which also cancels life.
            var p = plane = new DataPlane(parts.Os, time, Ended);
            var l = links = parts.Links(new SessionLinkContext(request, p, settings, selection, traceCountries, time, Fail));
            // Resolved before the plane starts because Engage, passed into Start, adds these
            // addresses to the firewall allow list.
            apiAddresses = await l.ResolveApi(ct);

            // A non-null result from Start is a failure that ends this attempt.
            if (await p.Start(config, usable, selection, parts.VerifyRoots, ct, Engage) is
                { } failed)
                return (failed.Reason, failed.Diagnostic);
            parts.Log($"data plane up: {p.StartStages} ({Identity})", false);

            // The supervisor probes through the links, activates candidates through Route and
            // rebuilds through Rebuild, using the plane's candidate endpoints in order.
            var s = supervisor = new TransportSupervisor(usable,
                p.Candidates.Select(c => c.Endpoint).ToList(), selection, time, WallMs,
                (candidate, timeoutMs, token) => l.Challenge(candidate, timeoutMs, token),
                (index, bytes, token) => l.Bulk(index, bytes, token),
                candidate => Route(candidate),
                (candidate, token) => l.Prove(candidate, token), memory,
                p.NetworkKey(memory, selection), () => new Conditions(false, false, true),
                (report, token) => l.Report(report, connected, token), Rebuild, life.Token,
                null, changes, () => settings.EchoTimeoutMs, null);
            startReport = s.Report(life.Token);
            // Discards one queued network-change event, so later waits react only to changes after
            // the supervisor was built.
            changes.Events.Reader.TryRead(out _);

            switch (await s.ConnectAsync(begun, ct))
            {
                case Connect.Down down:
                    EgressUnanswered = down.EgressUnanswered;
                    return (down.Reason, $"{down.Diagnostic}; {lastFailure}");
                // Marks the session connected and keeps the maintenance task, without awaiting it,
                // in running for StopAsync.
                case Connect.Up { Verified: var verified }:
                    connected = everConnected = true;
                    parts.Log($"tunnel connected, exit {verified.ExitIp} verified ({Identity})", false);
                    publish(ConnectionPhase.Connected, null, null);
                    running = Maintain(verified, s, settings, selection);
                    return null;
            }

            // Any other result also returns null, which ConnectAsync treats as success.
            return null;
        }

        async Task ReportFailedConnect()
        {
            var s = supervisor;
            var l = links;
            var mem = memory;
            var p = plane;
            var sel = selection;
            // Does nothing when Connect failed before these parts were created.
            if (s is null || l is null || mem is null || p is null || sel is null) return;
            try
            {
                // Waits for the start report first, so the two reports run one after another.
                await startReport;
                // NetworkKey returns a function; when a key exists, memory records it as tagged or
                // untagged depending on whether the links return a tag.
                if (await p.NetworkKey(mem, sel)() is { } key)
                    if (await l.NetworkTag(life.Token) is { } tag) mem.Tagged(key, tag, sel, null, true);
                    else mem.Untagged(key, sel, null, true);
                await s.Report(life.Token);
            }
            catch (Exception e)
            {
                // Cancellation caused by life stays silent, and every other error is recorded
                // through Fail.
                if (e is not OperationCanceledException || !life.IsCancellationRequested)
                    Fail($"transport report after a failed connect: {e.Message}");
            }
        }

        void Adopt(string? signed)
        {
            if (signed is null) return;
            try
            {
                // Offer returns false when the app's manifest is not above the one already held,
                // and that outcome is only logged.
                parts.Log(parts.Manifests.Offer(signed)
                    ? $"manifest from the app stored ({Identity})"
                    : $"manifest from the app not above the one held ({Identity})", false);
            }
            catch (Exception e)
            {
                parts.Log($"manifest from the app not stored: {e.GetType().Name}: {e.Message} ({Identity})", true);
            }
        }

        Following? Unheld(Following? found, IReadOnlyList<TransportEndpoint> running,
            string? active, DateTimeOffset now)
        {
            var until = request.Configuration.ExpiresAt;
            // Returned unchanged unless it ends now with no end time set and the configuration has
            // not expired.
            if (found is null || !found.Ends || found.EndsAt is not null || now >= until) return found;
            // Keeps the running endpoints that the configuration's endpoint list still contains.
            var inherited = running
                .Where(r => ManifestEntries.StillListing(request.Configuration.Endpoints, r) is not null)
                .ToValueList();
            if (inherited.Count == 0) return found;
            Fail($"no manifest held: the entries the app handed over run until {until:u}");
            // Keeps the inherited entries until the configured expiry. For example, with active
            // "a" and inherited ids "b" and "c", Failover becomes true.
            return found with
            {
                Ends = false,
                Entries = inherited,
                Failover = active is not null && inherited.All(e => e.Id != active),
                EndsAt = until
            };
        }

        async Task Sample(TransportSupervisor s, CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    var (down, packets, up) = plane!.Counters();
                    // A true result from OnTraffic marks a stall, and the channel coalesces
                    // repeats into one pending wake.
                    if (s.OnTraffic(down, packets, up)) stalls.Writer.TryWrite(true);
                    await Async.Delay(parts.Time, TrafficSampleMs, ct);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        async Task<Renewal> Renew(ISessionLinks l, DataPlane p, bool throughTunnel, CancellationToken ct)
        {
            // An empty address list from earlier lookups is resolved again; a firewall error is
            // logged and renewal continues.
            if (apiAddresses.Count == 0)
            {
                var resolved = await l.ResolveApi(ct);
                if ((apiAddresses = resolved).Count > 0)
                    try
                    {
                        Engage(p.TunnelLuid);
                    }
                    catch (Exception ex)
                    {
                        Fail($"firewall after api lookup: {ex.Message}");
                    }
            }

            var answer = await l.Renew(throughTunnel, ct);
            if (answer is Renewal.Extended e)
                parts.Log($"lease renewed {(throughTunnel ? "through" : "around")} the tunnel until {e.ExpiresAt:u}, "
                    + $"was {leaseEnd:u} ({Identity})", false);
            return answer;
        }

        /// <returns>The event that woke it.</returns>
        async Task<Wake> AwaitWake(long timeoutMs, CancellationToken ct)
        {
            // A linked source, so cancelling it after the first task finishes also stops the other
            // waits.
            using var wait = CancellationTokenSource.CreateLinkedTokenSource(ct);
            _ = await Task.WhenAny([
                changes.Events.Reader.WaitToReadAsync(wait.Token).AsTask(),
                stalls.Reader.WaitToReadAsync(wait.Token).AsTask(),
                manifests.Reader.WaitToReadAsync(wait.Token).AsTask(),
                Async.Delay(parts.Time, timeoutMs, wait.Token)]);
            wait.Cancel();
            ct.ThrowIfCancellationRequested();

            // When several signals are ready, the order is network change, then stall, then
            // manifest, then timeout.
            if (changes.Events.Reader.TryRead(out bool _)) return Wake.NetworkChanged;
            if (stalls.Reader.TryRead(out bool _)) return Wake.Stall;
            if (manifests.Reader.TryRead(out bool _)) return Wake.Manifest;
            return Wake.Timeout;
        }

        async Task<bool> Route(int? candidate)
        {
            var p = plane;
            // Null activates no candidate; both null and an index past the list are logged as
            // "block".
            var routed = await p.Activate(candidate);
            string which;
            if (candidate is int i && i < p.Candidates.Count)
            {
                var e = p.Candidates[i].Endpoint;
                which = $"c{i} entry={e.Id} kind={e.Kind}";
            }
            else which = "block";
            parts.Log(routed
                ? $"traffic routed to {which}"
                : $"routing to {which} failed: {p.LastFailure}", false);
            return routed;
        }

        void Engage(ulong tunnelLuid)
        {
            var p = plane!;
            // Candidate addresses are parsed as IP literals, and a malformed one throws to the
            // caller.
            hubs.UnionWith(p.Candidates.Select(c => IPAddress.Parse(c.Address)));
            // The allow list is every hub plus the API addresses, bound to the tunnel LUID with a
            // loopback guard built from the xray path and its ports.
            parts.Firewall.Engage([.. hubs, .. apiAddresses],
                tunnelLuid, new LoopbackGuard(p.XrayPath, p.LoopbackPorts), parts.ServicePath);
        }

        async Task<IReadOnlyList<TransportEndpoint>?> Rebuild(IReadOnlyList<TransportEndpoint> endpoints)
        {
            // Null when the plane rebuild fails; a firewall error afterwards is logged and the
            // rebuilt endpoints are still returned.
            if (await plane!.Rebuild(endpoints) is not { } running) return null;
            try
            {
                Engage(plane!.TunnelLuid);
            }
            catch (Exception e)
            {
                Fail($"firewall after rebuild: {e.Message}");
            }
            return running;
        }

        void Ended(TunnelEndReason reason, string diagnostic)
        {
            // The ??= assignment keeps only the first reason; later calls still log and cancel.
            endedBy ??= (reason, diagnostic);
            Fail(diagnostic);
            life.Cancel();
        }

        void Fail(string diagnostic)
        {
            lastFailure = diagnostic;
            parts.Log($"{diagnostic} ({Identity})", false);
        }

        async Task Teardown()
        {
            try
            {
                if (plane is { } p)
                {
                    // Skips output that is empty or only the two labels with nothing after them.
                    if (p.RuntimeOutput() is { Length: > 0 } output and not "xray:  | hev: ")
                        parts.Log($"runtime output: {output} ({Identity})", false);
                    await p.Stop();
                }
            }
            finally
            {
                // In finally so the firewall is released and memory flushed even if Stop throws.
                parts.Firewall.Release();
                memory?.Flush();
            }
        }

        /// <summary>
        /// Wall-clock milliseconds taken from parts.Time, so an injected clock controls them.
        /// </summary>
        long WallMs() => parts.Time.GetUtcNow().ToUnixTimeMilliseconds();

        string? Stored(string name)
        {
            var path = Path.Combine(parts.StateDirectory, name);
            // Null when the file does not exist.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        void Store(string name, string json) => File.WriteAllText(Path.Combine(parts.StateDirectory, name), json);
    }
}
