/*
 * Probes a responder at a fixed IPv4 address through the loopback SOCKS5 listener, opening a new
 * TCP socket for each exchange. Exchange sends a request containing 16 fresh random bytes, reads a
 * fixed-length response and checks it with a key derived from the credential id. On a verified
 * bulk exchange it then passes the open stream to a payload callback. Challenge runs the exchange
 * alone, while Sample adds a callback that measures goodput. Deadline expiry maps to Timeout, and
 * I/O, socket or SOCKS failures map to Reset.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace MivoRa.Session.Vpn
{
    /// Probes the Hub responder: every exchange is a fresh loopback SOCKS
    /// connection to the shared listener with a fixed destination, so a probe
    /// never rides another connection's socket.
    public sealed class HubProbe
    {
        /// Read chunk size, 16 KiB.
        private const int Chunk = 16_384;

        private readonly string sessionId;
        private readonly byte[] key;

        public HubProbe(string sessionId, string credentialId)
        {
            this.sessionId = sessionId;
            // The key is derived once here and reused by every Verify call of this instance.
            key = Hvp1.Key(credentialId);
        }

        /// Reachability challenge against the Hub responder.
        public Task<Answer> Challenge(SocksCredentials socks, string kind, long timeoutMs,
            CancellationToken ct = default) => Exchange(socks, kind, timeoutMs, Hvp1.OpChallenge, 0, null, ct);

        /// Bulk goodput: once the echo verifies, the payload is timed from
        /// its first byte onward.
        public async Task<Bulk> Sample(SocksCredentials socks, string kind, int bytes,
            long timeLimitMs, CancellationToken ct = default)
        {
            long? goodput = null;
            var answered = await Exchange(socks, kind, timeLimitMs, Hvp1.OpBulk, bytes,
                async (stream, token) =>
                {
                    var chunk = new byte[Chunk];
                    var received = 0L;
                    // Counts only bytes after the first chunk, because timing starts when that
                    // chunk arrives.
                    var timed = 0L;
                    long first = 0, last = 0;
                    while (received < bytes)
                    {
                        int n;
                        try { n = await stream.ReadAsync(chunk, token); }
                        catch (Exception error) when (error is OperationCanceledException
                            or IOException or SocketException)
                        {
                            // A failed or cancelled read ends the loop like end of stream, so
                            // goodput is still computed from whatever arrived before the deadline.
                            n = -1;
                        }
                        if (n <= 0) break;
                        var now = Stopwatch.GetTimestamp();
                        if (received == 0) first = now; else timed += n;
                        last = now;
                        received += n;
                    }
                    // Yields kilobits per second: bits times ticks-per-second over elapsed ticks,
                    // divided by 1000. For example, 1,000,000 timed bytes over exactly one second
                    // of ticks gives 8000. The result is null when at most one chunk arrived.
                    goodput = last <= first
                        ? null
                        : timed * 8 * Stopwatch.Frequency / 1000 / (last - first);
                }, ct);
            // Goodput is discarded unless the echo verified.
            var verified = answered.Outcome == Outcome.Verified;
            return new Bulk(verified, verified ? goodput : null);
        }

        private async Task<Answer> Exchange(SocksCredentials socks, string kind, long timeoutMs,
            byte op, int bulk, Func<Stream, CancellationToken, Task>? payload, CancellationToken ct)
        {
            // One linked deadline covers connect, handshake, response and payload, so Sample's
            // time limit also caps the bulk read.
            using var deadline = CancellationTokenSource.CreateLinkedTokenSource(ct);
            deadline.CancelAfter(TimeSpan.FromMilliseconds(timeoutMs));
            var request = Hvp1.Request(op, sessionId, RandomNumberGenerator.GetBytes(16), bulk);
            try
            {
                using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    NoDelay = true,
                };
                await socket.ConnectAsync(new IPEndPoint(IPAddress.Loopback, socks.Port), deadline.Token);
                // Because the stream does not own the socket, the socket is released by its own
                // using declaration after the stream.
                var stream = new NetworkStream(socket, ownsSocket: false);
                await using (stream)
                {
                    // A refused SOCKS handshake is reported the same way as a reset connection.
                    if (!await Socks.Connect(socks, stream, HubResponder, 80, deadline.Token))
                        return new Answer(Outcome.Reset, null, null, null, null, null);
                    await stream.WriteAsync(request, deadline.Token);
                    var answer = Hvp1.Verify(key, request, await Socks.ReadUpTo(stream,
                        Hvp1.ResponseLength, deadline.Token), kind);
                    // The payload runs only after the response verifies.
                    if (answer.Outcome == Outcome.Verified && op == Hvp1.OpBulk && payload is not null)
                        await payload(stream, deadline.Token);
                    return answer;
                }
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
                return new Answer(Outcome.Timeout, null, null, null, null, null);
            }
            catch (Exception error) when (error is IOException or SocketException)
            {
                return new Answer(Outcome.Reset, null, null, null, null, null);
            }
        }

        /// The Hub responder's address, 100.127.255.254.
        private static readonly IPAddress HubResponder = new(new byte[] { 100, 127, 255, 254 });
    }
}
