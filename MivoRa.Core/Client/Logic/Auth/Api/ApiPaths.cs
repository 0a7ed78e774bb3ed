using System.Net;
using System.Net.Sockets;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Observability;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// The API routed by route: direct — the way it runs today, with no tunnel; through the
/// tunnel — the same server over the tunnel's own socket; and around — DPI-proof, through an
/// HTTPS mimic the operator never named in this code. The route picks the handler; each keeps
/// its own pooled connections, its own certificate ceiling and its own caps.
/// </summary>
public sealed class ApiPaths : HttpMessageHandler
{
    private readonly Func<TunnelRoute> _route;
    private readonly Func<ApiPath, SocketsHttpHandler>? _fresh;
    private readonly HttpMessageInvoker _direct;
    private readonly HttpMessageInvoker _throughTunnel;
    private readonly HttpMessageInvoker _around;
    private readonly TimeProvider _time;

    public ApiPaths(
        Func<TunnelRoute> route,
        HttpMessageHandler direct,
        HttpMessageHandler throughTunnel,
        HttpMessageHandler around,
        Func<ApiPath, SocketsHttpHandler>? fresh = null,
        TimeProvider? time = null)
    {
        _route = route;
        Direct = direct;
        ThroughTunnel = throughTunnel;
        Around = around;
        _fresh = fresh;
        _direct = new(Direct);
        _throughTunnel = new(ThroughTunnel);
        _around = new(Around);
        _time = time ?? TimeProvider.System;
    }

    public HttpMessageHandler Direct { get; }

    public HttpMessageHandler ThroughTunnel { get; }

    public HttpMessageHandler Around { get; }

    /// <summary>
    /// The ceiling on the tunnel path's own connect: until it finishes there is no tunnel, and
    /// without it a swallowed connect would run the HttpClient's default out. Only here: the
    /// direct path reaches the endpoint over the open internet.
    /// </summary>
    public static readonly TimeSpan TunnelConnectTimeout = TimeSpan.FromSeconds(10);

    public static ApiPaths Create(Func<TunnelRoute> route, Func<SocketsHttpHandler> handler,
        ApiAddresses addresses, Func<IPEndPoint, CancellationToken, Task<Stream>> plain,
        Func<IPEndPoint, CancellationToken, Task<Stream>> pinned, TimeProvider? time = null) =>
        new(route,
            new CappedPool(() => Connecting(handler(), addresses, plain, rememberedFirst: false), 6144, 4096),
            new CappedPool(() =>
            {
                var pool = Connecting(handler(), addresses, plain, rememberedFirst: false);
                // Only the tunnel pool gets the connect ceiling; the direct and around pools keep
                // the handler's own.
                pool.ConnectTimeout = TunnelConnectTimeout;
                return pool;
            }, 6144, 4096),
            new CappedPool(() => Connecting(handler(), addresses, pinned, rememberedFirst: true), 6144, 4096),
            path =>
            {
                // Fresh pools mirror the pooled ones: around dials pinned and prefers remembered
                // addresses, tunnel gets the connect ceiling, direct gets neither.
                var pool = Connecting(handler(), addresses, path == ApiPath.Around ? pinned : plain,
                    rememberedFirst: path == ApiPath.Around);
                if (path == ApiPath.Tunnel)
                    pool.ConnectTimeout = TunnelConnectTimeout;
                return pool;
            },
            time);

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Direct and Around go straight to their handler with no fallback; any other route value
        // takes the tunnel with an around fallback.
        switch (_route())
        {
            case TunnelRoute.Direct:
                return await Send(ApiPath.Direct, request, cancellationToken);
            case TunnelRoute.Around:
                return await Send(ApiPath.Around, request, cancellationToken);
        }

        // The body is buffered once before the first attempt, because a request's content cannot
        // be sent twice; both attempts get a copy built from these bytes.
        var body = request.Content is null
            ? null
            : await request.Content.ReadAsByteArrayAsync(cancellationToken);
        try
        {
            return await Send(ApiPath.Tunnel, ApiRouting.Copy(request, request.RequestUri!, body), cancellationToken);
        }
        catch (Exception thrown)
            when (ApiRouting.NothingSent(request, thrown, cancellationToken) ||
                (ApiRouting.Replayable(request) &&
                    (thrown is HttpRequestException || ApiRouting.ConnectTimedOut(thrown, cancellationToken))))
        {
            // The tunnel never got the call through, or the call is safe to repeat: it goes
            // around the tunnel instead. A non-replayable call cut after its bytes were sent
            // stays out: the call may have taken effect.
            Reporting.Breadcrumb("api request around the tunnel", "http", new Dictionary<string, string>
            {
                ["path"] = request.RequestUri!.AbsolutePath,
                ["error"] = $"{thrown.GetType().Name}: {thrown.Message}",
            });
            // The fallback sends a fresh copy, since the copy sent through the tunnel has already
            // been used by its handler.
            return await Send(ApiPath.Around, ApiRouting.Copy(request, request.RequestUri!, body), cancellationToken);
        }
    }

    private Task<HttpResponseMessage> Send(ApiPath path, HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // A request carrying the connect option is sent on a new pool built for that path,
        // bypassing the shared pooled invokers.
        if (_fresh is not null && request.Options.TryGetValue(ApiConnect.Key, out var connect))
            return ApiConnections.SendFreshAsync(_fresh(path), connect, request, _time, cancellationToken);

        var invoker = path switch
        {
            ApiPath.Direct => _direct,
            ApiPath.Tunnel => _throughTunnel,
            _ => _around,
        };
        return invoker.SendAsync(request, cancellationToken);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposing the invokers also disposes the handlers they wrap, so the handlers given
            // to the constructor are owned by this instance.
            _direct.Dispose();
            _throughTunnel.Dispose();
            _around.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Puts name resolution and the sockets behind a handler. An address literal is dialled as
    /// it stands; a name takes the remembered answer first when asked to, and otherwise
    /// resolves. IPv4 addresses are tried before the others, and an address that will not
    /// answer only loses to the next one.
    /// </summary>
    public static SocketsHttpHandler Connecting(SocketsHttpHandler handler, ApiAddresses addresses,
        Func<IPEndPoint, CancellationToken, Task<Stream>> connect, bool rememberedFirst)
    {
        handler.ConnectCallback = async (context, ct) =>
        {
            var host = context.DnsEndPoint.Host;
            IPAddress[] candidates;
            // An address literal skips resolution and the remembered answers entirely.
            if (IPAddress.TryParse(host, out var literal))
                candidates = [literal];
            else
                candidates = rememberedFirst && addresses.Known(host) is { Length: > 0 } known
                    ? known
                    : await addresses.ResolveAsync(host, ct);
            Exception? last = null;
            // The sort is stable, so IPv4 addresses come first while each family keeps the
            // resolver's order.
            foreach (var candidate in candidates.OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork))
            {
                try
                {
                    return await connect(new IPEndPoint(candidate, context.DnsEndPoint.Port), ct);
                }
                catch (Exception thrown) when (thrown is SocketException or IOException)
                {
                    last = thrown;
                }
            }

            // With no candidates at all, no connect was attempted and there is no failure to
            // rethrow, so this reports the empty answer.
            throw last ?? new IOException($"{host}: no address");
        };
        return handler;
    }

    /// <summary>Plain TCP dialling, for the platforms where the socket goes out unhooked.</summary>
    public static async Task<Stream> Plain(IPEndPoint target, CancellationToken ct)
    {
        // NoDelay sends small requests without waiting to coalesce them.
        var socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
        try
        {
            await socket.ConnectAsync(target, ct);
            return new NetworkStream(socket, ownsSocket: true);
        }
        catch
        {
            // The socket is disposed here only on failure; on success the stream owns it and
            // closes it.
            socket.Dispose();
            throw;
        }
    }
}
