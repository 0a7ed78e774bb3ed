using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace MivoRa.Session.Vpn
{
    /// Credentials of the authenticated loopback SOCKS5 listener: its port
    /// and a random username and password.
    public sealed record SocksCredentials(int Port, string Username, string Password)
    {
        public static SocksCredentials Random(int port)
        {
            // 18 random bytes give a 36-character lowercase hex token, well under the 255-byte
            // length limit of a SOCKS5 username or password field.
            static string Token() => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(18));
            return new(port, Token(), Token());
        }
    }

    /// A proof's connection path: every connection is a fresh TCP+SOCKS
    /// handshake to the loopback listener, so a flaky socket is never reused.
    public sealed class ProofPath
    {
        private readonly SocksCredentials socks;
        public ProofPath(SocksCredentials socks) => this.socks = socks;

        /// IPv4 destinations only: any other target is refused.
        public async Task<Stream> Connect(EndPoint target, CancellationToken ct)
        {
            // Only an IPv4 endpoint passes, because the CONNECT request below always sends address
            // type 1 with four address bytes.
            if (target is not IPEndPoint { Address.AddressFamily: AddressFamily.InterNetwork } address)
                throw new IOException(target is IPEndPoint ? "proof path: IPv4 destinations only" : "proof path: no address");
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                NoDelay = true,
            };
            try
            {
                // The target is reached through the loopback SOCKS listener, never dialled
                // directly, so the connection takes the same route as tunnel traffic.
                await socket.ConnectAsync(new IPEndPoint(IPAddress.Loopback, socks.Port), ct);
                // From here the stream owns the socket; the catch still disposes the socket so a
                // failed handshake releases it either way.
                var stream = new NetworkStream(socket, ownsSocket: true);
                if (!await Socks.Connect(socks, stream, address.Address, address.Port, ct))
                    throw new IOException($"proof path: SOCKS refused {address.Address}:{address.Port}");
                return stream;
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }

        /// An HttpClient that connects to the given address while keeping its
        /// own host for the Host header, SNI and certificate validation.
        public HttpClient Client(string host, IPAddress address, TimeSpan timeout,
            RemoteCertificateValidationCallback verify)
        {
            // PooledConnectionLifetime of zero keeps the handler from reusing a pooled connection,
            // so each request opens a fresh connection through the listener.
            var client = new HttpClient(new SocketsHttpHandler
            {
                UseProxy = false,
                AllowAutoRedirect = false,
                UseCookies = false,
                PooledConnectionLifetime = TimeSpan.Zero,
                SslOptions = { RemoteCertificateValidationCallback = verify },
                ConnectCallback = async (context, ct) =>
                {
                    // Any host other than the one given is refused, so a request built for another
                    // name can never be sent to this address.
                    if (context.DnsEndPoint.Host != host)
                        throw new IOException($"proof path: {context.DnsEndPoint.Host} is not {host}");
                    // The port comes from the request URI, but the address is always the one given
                    // here, so name resolution is skipped.
                    return await Connect(new IPEndPoint(address, context.DnsEndPoint.Port), ct);
                },
            })
            { Timeout = timeout };
            return client;
        }
    }

    /// A minimal SOCKS5 client: username/password authentication and an IPv4
    /// CONNECT.
    public static class Socks
    {
        public static async Task<bool> Connect(SocksCredentials socks, Stream stream,
            IPAddress target, int port, CancellationToken ct)
        {
            // Greeting: version 5, one method offered, method 2 (username/password). The server
            // must pick method 2 or the handshake fails.
            await stream.WriteAsync(new byte[] { 5, 1, 2 }, ct);
            if (!(await ReadUpTo(stream, 2, ct)).AsSpan().SequenceEqual(new byte[] { 5, 2 })) return false;
            var username = System.Text.Encoding.UTF8.GetBytes(socks.Username);
            var password = System.Text.Encoding.UTF8.GetBytes(socks.Password);
            // Username/password subnegotiation: version 1, then a length byte before each field.
            // The length is cast to a byte, so each UTF-8 field must stay within 255 bytes.
            await stream.WriteAsync(new List<byte> { 1, (byte)username.Length }
                .Concat(username).Append((byte)password.Length).Concat(password).ToArray(), ct);
            // Status 0 after version 1 means the credentials were accepted; any other reply, or a
            // short one, is a refusal.
            if (!(await ReadUpTo(stream, 2, ct)).AsSpan().SequenceEqual(new byte[] { 1, 0 })) return false;
            // CONNECT request: version 5, command 1, reserved 0, address type 1 (IPv4), then the
            // port in big-endian order. For example, port 443 is sent as 0x01 0xBB.
            await stream.WriteAsync(new List<byte> { 5, 1, 0, 1 }
                .Concat(target.GetAddressBytes()).Append((byte)(port >> 8)).Append((byte)port).ToArray(), ct);
            await stream.FlushAsync(ct);
            var head = await ReadUpTo(stream, 4, ct);
            if (head.Length < 4 || head[1] != 0) return false;   // 0 = succeeded (RFC 1928)
            // The bound address length depends on its type: 4 bytes for IPv4, 16 for IPv6, or a
            // length-prefixed domain name. Any unknown type fails the handshake.
            var bound = head[3] switch
            {
                1 => 4,
                4 => 16,
                3 => (await ReadUpTo(stream, 1, ct)) is { Length: 1 } length ? length[0] : -1,   // [BND.ADDR]
                _ => -1,
            };
            // The whole reply, including the two port bytes, has to be drained so the stream
            // starts exactly at tunnelled data.
            return bound >= 0 && (await ReadUpTo(stream, bound + 2, ct)).Length == bound + 2;   // [BND.PORT]
        }

        /// <summary>
        /// Returns fewer than n bytes only when the stream ends first. Callers detect a truncated
        /// read by checking the length of the result.
        /// </summary>
        public static async Task<byte[]> ReadUpTo(Stream stream, int n, CancellationToken ct)
        {
            var buffer = new byte[n];
            var at = 0;
            while (at < n)
            {
                var got = await stream.ReadAsync(buffer.AsMemory(at), ct);
                if (got <= 0) return buffer[..at];
                at += got;
            }
            return buffer;
        }
    }

    /// The outcome of a credential renewal request.
    public abstract record Renewal
    {
        /// The credential was extended: a new expiry and deadline, and
        /// optionally a new set of endpoints.
        public sealed record Extended(System.DateTimeOffset ExpiresAt,
            long DeadlineElapsedMs, ValueList<TransportEndpoint>? Endpoints = null) : Renewal;

        /// The credential this session spends is no longer valid.
        public sealed record Ended(TunnelEndReason Reason) : Renewal;

        /// The renewal attempt failed transiently; `Answered` marks that a
        /// host did respond.
        public sealed record Transient(string Cause, bool Answered = false) : Renewal;
    }

    /// A renewal request; `ToString` redacts the token.
    public sealed record RenewRequest(string RenewalToken)
    {
        public override string ToString() => "RenewRequest(renewalToken=<redacted>)";
    }
}
