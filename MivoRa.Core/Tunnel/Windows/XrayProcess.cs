using System.Net;
using System.Net.Sockets;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

/// Runs the xray child process, which serves the loopback proxies, and watches
/// it. A crash after startup is reported through the callback.
public sealed class XrayProcess(IProcessLauncher launcher, ITcpListeners listeners, TimeProvider time,
    string path, Action<int, string> crashed)
{
    /// <summary>
    /// 10000 ms polled every 10 ms is about a thousand checks.
    /// </summary>
    public const long ReadyTimeoutMs = 10000;
    public const long ReadyPollMs = 10;
    public const long StopTimeoutMs = 5000;

    private Instance? current;

    public string? LastFailure { get; private set; }

    /// What the process printed last. Empty until it has printed something.
    public string OutputTail => current?.Process.OutputTail ?? "";

    public bool Running
    {
        get
        {
            var c = current;
            // False before the ports are owned, once Stop has begun and after exit.
            return c is not null && c.Ready && !c.Stopping && !c.Process.Exited.IsCompleted;
        }
    }

    /// One free loopback port per requested listener.
    public static IReadOnlyList<int> FreePorts(int count)
    {
        // All sockets stay bound until the end, so the ports returned are distinct. They are free
        // again on return; Run reports one another process took.
        var held = new List<Socket>();
        try
        {
            for (var i = 0; i < count; i++)
            {
                var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Added before Bind so a socket whose bind throws is still disposed.
                held.Add(s);
                // Port 0 asks the stack for one nobody else holds.
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            }

            return held.Select(s => ((IPEndPoint)s.LocalEndPoint!).Port).ToList();
        }
        finally
        {
            foreach (var s in held) s.Dispose();
        }
    }

    /// Starts xray with the configuration on stdin and waits until it owns
    /// every port. An early exit, a port held by another process or the timeout
    /// is a failure, kept in LastFailure.
    public async Task<bool> Run(string json, IReadOnlyList<int> ports, IReadOnlyList<string> secrets,
        CancellationToken ct = default)
    {
        if (current is not null) throw new InvalidOperationException("xray is already running");

        LastFailure = null;

        IChildProcess process;
        try
        {
            process = launcher.Start(path, ["run", "-c", "stdin:"], json);
        }
        catch (Exception ex)
        {
            LastFailure = "xray did not start: " + ex.Message;
            return false;
        }

        var instance = new Instance(process, secrets);
        // Set before waiting so that Fail's Stop finds and stops it.
        current = instance;

        // Watched from the start, so a crash after startup is reported.
        Watch(instance);

        var deadline = time.NowMs() + ReadyTimeoutMs;

        while (true)
        {
            if (process.Exited.IsCompleted)
            {
                await Fail($"xray exited {process.Exited.Result} before listening: {Tail(instance)}");
                return false;
            }

            var bound = ports.Select(p => (port: p, owner: listeners.OwnerOf(p))).ToList();

            // With an empty port list this is true at once.
            if (bound.All(o => o.owner == process.Id))
            {
                instance.Ready = true;
                return true;
            }

            // Another process on any port fails at once rather than at the deadline.
            var taken = bound.FirstOrDefault(o => o.owner is not null && o.owner != process.Id);
            if (taken.owner is { } pid)
            {
                await Fail($"port {taken.port} is held by process {pid}");
                return false;
            }

            if (time.NowMs() >= deadline)
            {
                await Fail($"xray not listening within {ReadyTimeoutMs} ms");
                return false;
            }

            // A cancelled wait stops the process it started, as a failure does.
            try { await Async.Delay(time, ReadyPollMs, ct); }
            catch (OperationCanceledException) { await Stop(); throw; }
        }
    }

    /// Stops the process and waits for it to have exited: the proxies must not
    /// outlive the connection that depends on them.
    public async Task Stop()
    {
        var instance = current;
        if (instance is null) return;

        current = null;
        // Set before the kill so Watch does not report this exit as a crash.
        instance.Stopping = true;

        if (!instance.Process.Exited.IsCompleted) instance.Process.Kill();

        await Async.WithTimeout(time, StopTimeoutMs, instance.Process.Exited.WaitAsync, CancellationToken.None);

        instance.Process.Dispose();
    }

    private async Task Watch(Instance instance)
    {
        var code = await instance.Process.Exited;

        if (!instance.Ready || instance.Stopping) return;

        // Nothing is restarted from here; the callback decides what follows.
        if (ReferenceEquals(current, instance)) current = null;

        // Read before Dispose.
        var tail = Tail(instance);
        instance.Process.Dispose();

        crashed(code, tail);
    }

    /// What the process printed, with each non-empty secret replaced.
    private static string Tail(Instance instance) =>
        instance.Secrets.Where(s => s.Length > 0)
            .Aggregate(instance.Process.OutputTail.Trim(), (text, secret) => text.Replace(secret, "<redacted>"));

    private async Task Fail(string reason)
    {
        LastFailure = reason;

        await Stop();
    }

    private sealed class Instance(IChildProcess process, IReadOnlyList<string> secrets)
    {
        public IChildProcess Process { get; } = process;
        public IReadOnlyList<string> Secrets { get; } = secrets;
        public volatile bool Ready;
        public volatile bool Stopping;
    }
}
