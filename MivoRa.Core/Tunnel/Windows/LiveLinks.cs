/*
 * Implements the session links by forwarding challenge, bulk and prove to the plane's functions,
 * and by sending API calls through two HTTP clients picked by network name. The "tunnel" client
 * dials plain sockets, and the "physical" client dials through physical.Connect with the tunnel
 * LUID. Both clients take the target address from the shared static Known resolver instead of DNS.
 * A host that Known cannot map fails with IOException, and ResolveApi is where Known.Resolve is
 * called.
 */
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

public sealed class LiveLinks(SessionLinkContext c, TunnelApi api, Func<int, long, CancellationToken, Task<Answer>> challenge, Func<int, int, CancellationToken, Task<Bulk>> bulk, Func<int, CancellationToken, Task<Proof>> prove, HttpClient tunnelApi, HttpClient physicalApi, IPhysicalNetwork physical) : ISessionLinks
{
    const string Tunnel = "tunnel";
    const string Physical = "physical";
    static readonly TunnelApiAddresses Known = new();

    /// <summary>
    /// Wires the links from the context: its API and hub probe, with the API's two clients, one
    /// through the tunnel and one bound to the physical network.
    /// </summary>
    public LiveLinks(SessionLinkContext c, IPhysicalNetwork physical, string clientHeader, Func<SocketsHttpHandler> handler)
        : this(c, physical, new TunnelApi(() => c.Request.ApiUrls, c.Request.Configuration.SessionId, c.Request.Configuration.RenewalToken,
            clientHeader, () => Async.NowMs(c.Time), () => c.Settings, c.Time, c.RecordFailure),
            new HubProbe(c.Request.Configuration.SessionId, c.Request.Configuration.CredentialId), handler)
    {
    }

    /// <summary>
    /// The order of the Client calls matches the tunnelApi and physicalApi parameters, which
    /// ClientFor selects by name.
    /// </summary>
    LiveLinks(SessionLinkContext c, IPhysicalNetwork physical, TunnelApi api, HubProbe probe, Func<SocketsHttpHandler> handler)
        : this(c, api, c.Plane.Challenge(probe), c.Plane.Bulk(probe, c.Selection.BulkTimeLimitMs),
            c.Plane.Prove(api, c.Request.Configuration.CountryCode, c.TraceCountries),
            Client(handler(), Plain), Client(handler(), (target, ct) => physical.Connect(target, c.Plane.TunnelLuid, ct)), physical)
    {
    }

    public Task<Answer> Challenge(int candidate, long timeoutMs, CancellationToken ct) => challenge(candidate, timeoutMs, ct);
    public Task<Bulk> Bulk(int candidate, int bytes, CancellationToken ct) => bulk(candidate, bytes, ct);
    public Task<Proof> Prove(int candidate, CancellationToken ct) => prove(candidate, ct);

    /// <summary>
    /// Builds a fresh client for each trace host. The host is looked up through the configured DNS
    /// servers and connections go to that address on the request's port with the supplied
    /// certificate check. A failed lookup returns null instead of a client.
    /// </summary>
    public Task<Trace> Trace(string entryId, CancellationToken ct) => api.TraceOn(Tunnel, async (_, host, verify, t) =>
    {
        var address = await api.Lookup(Plain, c.Request.Configuration.DnsServers, host, t);
        return address is null ? null : new HttpClient(Handler((port, token) => Plain(new IPEndPoint(address, port), token), verify)) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
    }, c.Request.Configuration.CountryCode, c.TraceCountries.Of(entryId), ct);
    /// <summary>
    /// One name serves as both the client list and the label. For example, throughThunnel false
    /// passes ["physical"], and ClientFor then returns physicalApi.
    /// </summary>
    public Task<Renewal> Renew(bool throughTunnel, CancellationToken ct) => api.Renew([throughTunnel ? Tunnel : Physical], ClientFor, throughTunnel ? Tunnel : Physical, ct);
    public Task<bool> Report(TransportReport report, bool throughTunnel, CancellationToken ct) => api.ReportTransports([throughTunnel ? Tunnel : Physical], ClientFor, report, ct);
    public Task<string> NetworkTag(CancellationToken ct) => api.NetworkTag(Physical, ClientFor, ct);

    public Task<IReadOnlyList<IPAddress>> ResolveApi(CancellationToken ct)
    {
        var tunnel = c.Plane.TunnelLuid;
        // A tunnel LUID of 0 leaves only system DNS. Otherwise the forms are tunnel DNS, physical
        // resolve, then system DNS, and each non-system form yields at most one address.
        IReadOnlyList<(string Network, Func<string, CancellationToken, Task<IPAddress[]>> Resolve)> forms = tunnel == 0
            ? [("system", (h, t) => Dns.GetHostAddressesAsync(h, t))]
            :
            [
                (Tunnel, async (h, t) => (await api.Lookup(Plain, c.Request.Configuration.DnsServers, h, t)) is { } a ? [a] : []),
                (Physical, async (h, t) => (await physical.Resolve(h, tunnel, t)) is { } a ? [a] : []),
                ("system", (h, t) => Dns.GetHostAddressesAsync(h, t)),
            ];
        // Only hosts of URLs that parse as absolute URIs are resolved; the others become null and
        // are filtered out.
        return Known.Resolve(c.Request.ApiUrls.Select(u => Uri.TryCreate(u, UriKind.Absolute, out var uri) ? uri.Host : null).OfType<string>(), forms, c.RecordFailure, ct);
    }
    HttpClient ClientFor(string network) => network == Tunnel ? tunnelApi : physicalApi;

    static HttpClient Client(SocketsHttpHandler handler, Func<IPEndPoint, CancellationToken, Task<Stream>> connect)
    {
        handler.UseProxy = false;
        handler.AllowAutoRedirect = false;
        handler.UseCookies = false;
        // The request host is never resolved here. It is looked up in Known and paired with the
        // request's port.
        handler.ConnectCallback = async (context, ct) =>
        {
            var address = Known.For(context.DnsEndPoint.Host)
                ?? throw new IOException(context.DnsEndPoint.Host + ": no resolved API address");
            return await connect(new IPEndPoint(address, context.DnsEndPoint.Port), ct);
        };
        // The client has no timeout of its own, so only the cancellation token ends a request.
        return new(handler) { Timeout = Timeout.InfiniteTimeSpan };
    }

    /// <summary>
    /// A zero connection lifetime stops pooled connections from being reused. The connect callback
    /// ignores the host and passes on only the port.
    /// </summary>
    static SocketsHttpHandler Handler(Func<int, CancellationToken, Task<Stream>> connect, RemoteCertificateValidationCallback verify) => new()
    {
        UseProxy = false,
        AllowAutoRedirect = false,
        UseCookies = false,
        PooledConnectionLifetime = TimeSpan.Zero,
        SslOptions = { RemoteCertificateValidationCallback = verify },
        ConnectCallback = (context, ct) => new(connect(context.DnsEndPoint.Port, ct)),
    };

    /// <summary>
    /// On success the stream owns the socket, so disposing the stream closes it. On failure the
    /// socket is disposed and the error is rethrown.
    /// </summary>
    static async Task<Stream> Plain(IPEndPoint target, CancellationToken ct)
    {
        var socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
        try
        {
            await socket.ConnectAsync(target, ct);
            return new NetworkStream(socket, ownsSocket: true);
        }
        catch
        {
            socket.Dispose();
            throw;
        }
    }
}
