using System.Net;
using System.Net.Http.Json;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using ApiException = MivoRa.Client.Logic.Auth.Contracts.Models.ApiException;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>A value with the Date header of the answer that carried it.</summary>
public sealed record Dated<T>(T Value, DateTimeOffset? Date);

/// <summary>One connection lease as the API shows it.</summary>
public sealed record ApiConnection(string Id, string State, TunnelConfiguration Config, DateTimeOffset ExpiresAt);

/// <summary>The signed-in account as the API shows it.</summary>
public sealed record ApiAccount(bool HasAccess, string CurrentPlan, AccountEmail? Email = null, DateTimeOffset? AccessUntil = null);

public sealed record AccountEmail(string Address, bool Verified);

/// <summary>
/// The signed-in calls of the API. Each carries the stored access token; one the server refuses
/// is refreshed once — under <see cref="RefreshLock"/>, so no other process rotates the same
/// refresh token — and the call is sent again. A refused refresh ends the session: the tokens are
/// forgotten and <see cref="SignedOutByServerMessage"/> is sent.
/// </summary>
public sealed class ApiClient(
    HttpClient http,
    string clientHeader,
    Func<string> language,
    ISessionStore sessions,
    IEventMessageSender events,
    TimeProvider? time,
    ApiReach reach,
    RefreshLock refreshLock)
{
    private readonly SemaphoreSlim _refreshing = new(1, 1);
    private readonly TimeProvider _time = time ?? TimeProvider.System;

    /// <summary>Cap on one attempt of a lease call; the catalog's tunnel settings replace it.</summary>
    public long AttemptTimeoutMs { get; set; } = TunnelSettings.Shipped.ApiAttemptTimeoutMs;

    /// <summary>The failure, when it shows the request got no answer at all; otherwise null.</summary>
    public static Exception? NoAnswer(Exception e) => e switch
    {
        HttpRequestException { StatusCode: null } or IOException or TimeoutException => e,
        OperationCanceledException { InnerException: TimeoutException } => e,
        _ => null,
    };

    public async Task<ApiAccount> GetAccountAsync(CancellationToken cancellationToken = default)
    {
        using HttpResponseMessage response = await AuthorizedAsync(HttpMethod.Get, "v1/account", null, cancellationToken);
        return await ApiWire.ReadAsync<ApiAccount>(response, cancellationToken);
    }

    public async Task<Catalog> GetCatalogAsync(CancellationToken cancellationToken = default)
    {
        using HttpResponseMessage response = await AuthorizedAsync(HttpMethod.Get, "v1/catalog", null, cancellationToken);
        return Catalog.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
    }

    /// <summary>The key makes a repeated create the same lease, so the call may be sent again.</summary>
    public Task<Dated<ApiConnection>> CreateConnectionAsync(string deviceId, string country, Guid idempotencyKey,
        CancellationToken cancellationToken) =>
        StageAsync("create", HttpMethod.Post, "v1/connections", new CreateRequest(deviceId, country), cancellationToken,
            request => request.Headers.TryAddWithoutValidation("Idempotency-Key", idempotencyKey.ToString()));

    public Task<Dated<ApiConnection>> GetConnectionAsync(string id, CancellationToken cancellationToken, string tag) =>
        StageAsync(tag, HttpMethod.Get, $"v1/connections/{Uri.EscapeDataString(id)}", null, cancellationToken);

    /// <summary>Ends the lease, telling the server how its tunnel ended.</summary>
    public async Task DeleteConnectionAsync(string id, ClientEnd? end, CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await AuthorizedAsync(HttpMethod.Delete, $"v1/connections/{Uri.EscapeDataString(id)}", null,
            cancellationToken, request =>
            {
                if (end?.End is { } observed) request.Headers.TryAddWithoutValidation(ClientEnd.EndHeader, observed);
                if (end?.Failure is { } failure) request.Headers.TryAddWithoutValidation(ClientEnd.FailureHeader, failure);
            });
    }

    /// <summary>
    /// Revokes the refresh lineage of tokens already dropped from the store, so nothing is
    /// refreshed on the way.
    /// </summary>
    public async Task LogoutAsync(SessionTokens tokens)
    {
        using HttpResponseMessage response = await SendAsync(HttpMethod.Post, "v1/auth/logout", new RefreshRequest(tokens.RefreshToken),
            tokens, CancellationToken.None, null);
        if (!response.IsSuccessStatusCode)
            throw await ApiWire.ReadErrorAsync(response, CancellationToken.None);
    }

    /// <summary>
    /// One lease call within <see cref="AttemptTimeoutMs"/>. One that got no answer becomes an
    /// <see cref="ApiStageFailure"/> named by its stage.
    /// </summary>
    private async Task<Dated<ApiConnection>> StageAsync(string stage, HttpMethod method, string path, object? body,
        CancellationToken cancellationToken, Action<HttpRequestMessage>? headers = null)
    {
        using CancellationTokenSource limit = new(TimeSpan.FromMilliseconds(AttemptTimeoutMs), _time);
        using CancellationTokenSource attempt = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, limit.Token);
        try
        {
            using HttpResponseMessage response = await AuthorizedAsync(method, path, body, attempt.Token, headers);
            return new(await ApiWire.ReadAsync<ApiConnection>(response, attempt.Token), response.Headers.Date);
        }
        catch (OperationCanceledException e) when (limit.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
        {
            throw new ApiStageFailure($"{stage}_timeout", null, new TimeoutException($"{stage}: no answer within {AttemptTimeoutMs} ms", e));
        }
        catch (ApiUnreachableException e)
        {
            throw new ApiStageFailure($"{stage}_{e.Reach.Name}", e.Reach, e);
        }
    }

    private async Task<HttpResponseMessage> AuthorizedAsync(HttpMethod method, string path, object? body,
        CancellationToken cancellationToken, Action<HttpRequestMessage>? headers = null)
    {
        SessionTokens tokens = sessions.Readable().Tokens ?? throw ApiException.NotSignedIn();
        HttpResponseMessage response = await SendAsync(method, path, body, tokens, cancellationToken, headers);
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            response.Dispose();
            tokens = await RefreshAsync(tokens, cancellationToken);
            response = await SendAsync(method, path, body, tokens, cancellationToken, headers);
        }

        if (response.IsSuccessStatusCode)
            return response;
        using (response)
            throw await ApiWire.ReadErrorAsync(response, cancellationToken);
    }

    /// <summary>
    /// New tokens for the refused ones, saved before they are used. A caller that waited while
    /// another refreshed takes the tokens that one saved.
    /// </summary>
    private async Task<SessionTokens> RefreshAsync(SessionTokens refused, CancellationToken cancellationToken)
    {
        await _refreshing.WaitAsync(cancellationToken);
        try
        {
            // Without the lock (no lock file, or another process held it past its bound) the
            // refresh still goes ahead: the store is read again first, so a refresh another
            // process finished is taken rather than repeated.
            using IDisposable? held = await refreshLock.AcquireAsync(cancellationToken);
            StoredSession stored = sessions.Readable();
            SessionTokens current = stored.Tokens ?? throw ApiException.NotSignedIn();
            if (current.AccessToken != refused.AccessToken)
                return current;

            using HttpResponseMessage response = await SendAsync(HttpMethod.Post, "v1/auth/refresh",
                new RefreshRequest(current.RefreshToken), null, cancellationToken, null);
            if (!response.IsSuccessStatusCode)
            {
                ApiException refusal = await ApiWire.ReadErrorAsync(response, cancellationToken);
                if (response.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
                {
                    // The tokens go before the notice is sent: the sign-out it starts acts only
                    // once they are gone.
                    sessions.Save(stored with { Tokens = null });
                    events.Send(new SignedOutByServerMessage());
                }
                throw refusal;
            }

            SessionTokens fresh = (await ApiWire.ReadAsync<TokensResponse>(response, cancellationToken)).ToTokens();
            sessions.Save(stored with { Tokens = fresh });
            return fresh;
        }
        finally
        {
            _refreshing.Release();
        }
    }

    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object? body, SessionTokens? tokens,
        CancellationToken cancellationToken, Action<HttpRequestMessage>? headers)
    {
        using HttpRequestMessage request = new(method, path);
        if (body is not null)
            request.Content = JsonContent.Create(body, options: ApiJson.Options);
        request.Headers.TryAddWithoutValidation("MivoRa-Client", clientHeader);
        request.Headers.TryAddWithoutValidation("traceparent", ApiHeaders.Traceparent());
        request.Headers.AcceptLanguage.TryParseAdd(language());
        if (tokens is not null)
            request.Headers.Authorization = new("Bearer", tokens.AccessToken);
        headers?.Invoke(request);

        HttpResponseMessage response;
        try
        {
            response = await http.SendAsync(request, cancellationToken);
        }
        catch (Exception e) when (NoAnswer(e) is not null)
        {
            throw reach.Unreached(e, $"{method} /{path}");
        }
        // Any answer, an error included, shows the API reachable.
        reach.Answered();
        return response;
    }

    private sealed record CreateRequest(string DeviceId, string CountryCode);

    private sealed record RefreshRequest(string RefreshToken);
}
