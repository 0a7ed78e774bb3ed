namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>The request option that sends a request on a pool of its own, within a connect ceiling.</summary>
public static class ApiConnect
{
    public static readonly HttpRequestOptionsKey<TimeSpan> Key = new("mivora.api.connect");
}

public static class ApiConnections
{
    /// <summary>
    /// Sends on a new pool that lives for this request only: connecting is bounded by
    /// <paramref name="connect"/>, and the answer is read whole before the pool goes.
    /// </summary>
    public static async Task<HttpResponseMessage> SendFreshAsync(SocketsHttpHandler pool, TimeSpan connect,
        HttpRequestMessage request, TimeProvider time, CancellationToken cancellationToken)
    {
        pool.ConnectTimeout = connect;
        using HttpMessageInvoker invoker = new(pool);
        HttpResponseMessage response = await invoker.SendAsync(request, cancellationToken);
        await response.Content.LoadIntoBufferAsync(cancellationToken);
        return response;
    }
}
