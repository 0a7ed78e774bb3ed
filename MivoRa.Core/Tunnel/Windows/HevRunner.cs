/*
 * Starts the tunnel runtime and turns its exit report into the Exited state and ExitCode.
 * unexpectedExit is called only when the exit was not requested through Stop. A Run that throws is
 * reported through the same path as exit code -1. Stop quits the runtime and waits up to
 * StopWaitMs for the exit report.
 */
using MivoRa.Session;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

public sealed class HevRunner
{
    public const long StopWaitMs = 5000;

    readonly IHevRuntime runtime;
    readonly TimeProvider time;
    readonly Action<int, string> unexpectedExit;
    volatile bool stopping;
    /// <summary>
    /// Asynchronous continuations keep Stop's await from resuming inline inside Returned, which
    /// runs on the runtime's completion callback.
    /// </summary>
    readonly TaskCompletionSource returned = new(TaskCreationOptions.RunContinuationsAsynchronously);

    HevRunner(IHevRuntime runtime, TimeProvider time, Action<int, string> unexpectedExit)
    {
        this.runtime = runtime;
        this.time = time;
        this.unexpectedExit = unexpectedExit;
    }

    public static HevRunner Start(IHevRuntime runtime, string config, TimeProvider time, Action<int, string> unexpectedExit)
    {
        var r = new HevRunner(runtime, time, unexpectedExit);
        try { runtime.Run(config, r.Returned); }
        catch (Exception e) { r.Returned(-1, "hev did not start: " + e.Message); }
        return r;
    }

    /// <summary>
    /// Values are placed into the YAML unescaped inside single quotes, and the SOCKS5 proxy is
    /// always reached on loopback.
    /// </summary>
    public static string Config(string adapterName, Guid adapterId, int mtu, SocksCredentials socks) =>
        $"""
        tunnel:
          name: '{adapterName}'
          guid: '{adapterId:D}'
          mtu: {mtu}
        socks5:
          port: {socks.Port}
          address: 127.0.0.1
          udp: 'udp'
          username: '{socks.Username}'
          password: '{socks.Password}'
        misc:
          log-file: stderr
          log-level: error

        """;

    public int? ExitCode { get; private set; }
    public bool Exited => returned.Task.IsCompleted;

    public async Task Stop()
    {
        if (stopping) return;
        stopping = true;
        if (Exited) return;
        runtime.Quit();
        await Async.WithTimeout(time, StopWaitMs, c => returned.Task.WaitAsync(c), CancellationToken.None);
    }

    void Returned(int code, string tail)
    {
        ExitCode = code;
        // TrySetResult fails on any later report, so only the first exit can reach unexpectedExit,
        // although ExitCode keeps the latest code.
        if (!returned.TrySetResult()) return;
        if (!stopping) unexpectedExit(code, tail);
    }
}
