// Stands in for hev-socks5-tunnel on the Wintun adapter: run with the config HevRunner writes, it
// holds the adapter's link up (on the IP Helper stand-in) until it is told to quit. What the
// adapter would carry from apps is opened with Connect: a SOCKS5 CONNECT on the config's socks
// port with its credentials, each byte counted on the adapter's counters as the tun would count it.
using System.Net;
using System.Text.RegularExpressions;
using MivoRa.Session.Vpn;
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class HevStandIn(IpHelperStandIn ip) : IHevRuntime
{
    private TaskCompletionSource<int>? exit;
    private Action<int, string>? completion;
    private Guid adapter;

    public SocksCredentials? Socks { get; private set; }
    public string OutputTail => "";
    public (int Pid, Task Exit)? Running => exit is { Task.IsCompleted: false } e ? (Environment.ProcessId, e.Task) : null;

    public void Run(string config, Action<int, string> completion)
    {
        string Value(string key) => Regex.Match(config, $@"{key}: '?([^'\r\n]*)").Groups[1].Value;
        adapter = Guid.Parse(Value("guid"));
        Socks = new SocksCredentials(int.Parse(Value("port")), Value("username"), Value("password"));
        this.completion = completion;
        exit = new();
        lock (ip.Links) ip.Links[adapter] = (0, 0, 0);
    }

    public void Quit()
    {
        lock (ip.Links) ip.Links.Remove(adapter);
        if (exit?.TrySetResult(0) == true) completion?.Invoke(0, "");
    }

    public void Clear() { }

    /// <summary>A connection an app makes through the tunnel to the target.</summary>
    public async Task<Stream> Connect(IPEndPoint target, CancellationToken ct)
    {
        var socks = Socks ?? throw new IOException("hev is not running");
        var stream = await new ProofPath(socks).Connect(target, ct);
        return new Counted(stream, (received, sent) =>
        {
            lock (ip.Links)
                if (ip.Links.TryGetValue(adapter, out var c))
                    ip.Links[adapter] = (c.Received + received, c.Packets + 1, c.Sent + sent);
        });
    }

    private sealed class Counted(Stream inner, Action<long, long> count) : Stream
    {
        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int n) { var got = inner.Read(buffer, offset, n); count(got, 0); return got; }
        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken ct = default)
        {
            var got = await inner.ReadAsync(buffer, ct);
            count(got, 0);
            return got;
        }
        public override void Write(byte[] buffer, int offset, int n) { inner.Write(buffer, offset, n); count(0, n); }
        public override async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken ct = default)
        {
            await inner.WriteAsync(buffer, ct);
            count(0, buffer.Length);
        }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); }
    }
}
