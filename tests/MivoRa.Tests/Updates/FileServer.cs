using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace MivoRa.Tests.Updates;

/// <summary>
/// A loopback HTTP/1.1 file server with Range, If-Range, ETag, 206 and 416. Each request takes the
/// next step of <see cref="Script"/>: "cut" (half the body, then close), "stall" (half, then
/// silence, after calling <see cref="Stalled"/>), "ignore-if-range" (a copy changed behind a 206 that ignores If-Range), or a status to
/// answer ("416", "503", "404"); no step serves the file.
/// </summary>
sealed class FileServer : IDisposable
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly CancellationTokenSource _stop = new();
    public byte[] Body = RandomNumberGenerator.GetBytes(200_000);
    public string ETag = "\"v1\"";
    public readonly Queue<string> Script = new();
    public readonly List<string> Requests = [];
    public Action? Stalled;

    public FileServer()
    {
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (!_stop.IsCancellationRequested)
            {
                var client = await _listener.AcceptTcpClientAsync(_stop.Token);
                _ = Task.Run(() => Answer(client));
            }
        });
    }

    public string Url => $"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/MivoRaSetup.exe";

    private async Task Answer(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        await reader.ReadLineAsync();
        for (string? line; !string.IsNullOrEmpty(line = await reader.ReadLineAsync());)
        {
            headers[line[..line.IndexOf(':')]] = line[(line.IndexOf(':') + 1)..].Trim();
        }

        string step;
        lock (Script)
        {
            step = Script.Count > 0 ? Script.Dequeue() : "";
            Requests.Add($"{headers.GetValueOrDefault("Range")} {headers.GetValueOrDefault("If-Range")}".Trim());
        }

        if (step is "ignore-if-range")
        {
            Body = RandomNumberGenerator.GetBytes(Body.Length);
            ETag = "\"v2\"";
        }

        long from = headers.TryGetValue("Range", out var range)
            && (step is "ignore-if-range" || headers.GetValueOrDefault("If-Range", ETag) == ETag)
            ? long.Parse(range["bytes=".Length..^1]) : 0;
        var head = int.TryParse(step, out int status)
            ? $"HTTP/1.1 {status} Step\r\nContent-Length: 0\r\n"
            : $"HTTP/1.1 {(from > 0 ? "206 Partial Content" : "200 OK")}\r\nETag: {ETag}\r\nContent-Length: {Body.Length - from}\r\n"
                + (from > 0 ? $"Content-Range: bytes {from}-{Body.Length - 1}/{Body.Length}\r\n" : "");
        await stream.WriteAsync(Encoding.ASCII.GetBytes(head + "Connection: close\r\n\r\n"));
        if (status != 0)
        {
            return;
        }

        var part = Body.AsMemory((int)from);
        await stream.WriteAsync(step is "cut" or "stall" ? part[..(part.Length / 2)] : part);
        if (step is "stall")
        {
            Stalled?.Invoke();
            await Task.Delay(Timeout.Infinite, _stop.Token).ContinueWith(_ => { });
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _listener.Stop();
    }
}

/// <summary>
/// Real timers, with every span scaled, so the download's stall bound and pauses take milliseconds.
/// </summary>
sealed class ScaledTime(double scale) : TimeProvider
{
    private TimeSpan Of(TimeSpan span) => span == Timeout.InfiniteTimeSpan ? span : span * scale;

    public override ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period) =>
        new Scaled(System.CreateTimer(callback, state, Of(dueTime), Of(period)), this);

    private sealed class Scaled(ITimer timer, ScaledTime time) : ITimer
    {
        public bool Change(TimeSpan dueTime, TimeSpan period) => timer.Change(time.Of(dueTime), time.Of(period));

        public void Dispose() => timer.Dispose();

        public ValueTask DisposeAsync() => timer.DisposeAsync();
    }
}
