/*
 * Sends the e-mail code and link sign-in requests to the auth API as snake_case JSON POSTs and
 * maps the replies into the sign-in contract models. Every public method goes through PostAsync,
 * which adds the client, trace and language headers, routes a failed send through the reach when
 * one is set, and throws the API error for a non-success status. ReadAsync then deserializes the
 * body with the same options. Each public method disposes the returned response after reading it.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// The client for e-mail sign-in (challenge, verify) and link sign-in (start, poll).
/// </summary>
/// <param name="reach">
/// Optional; when set, a request that gets no answer is reported through it
/// instead of surfacing the raw network error.
/// </param>
public class EmailSignInClient(
    HttpClient httpClient,
    string clientHeader,
    Func<string> language,
    DeviceDescription device,
    ApiReach? reach = null)
    : IEmailSignIn, ILinkSignIn
{
    public async Task<EmailChallenge> StartAsync(string email, CancellationToken cancellationToken = default)
    {
        using var response = await PostAsync("v1/auth/email/start", new StartRequest(email), cancellationToken);
        var body = await ReadAsync<ChallengeResponse>(response, cancellationToken);
        // The response Date header travels with the challenge; it is null when the server sends
        // none.
        return new EmailChallenge(body.ChallengeId, body.ExpiresAt, body.ResendAfter, body.CodeLength, response.Headers.Date);
    }

    public async Task<SessionTokens> VerifyAsync(Guid challengeId, string code, Guid? deviceId, CancellationToken cancellationToken = default)
    {
        using var response = await PostAsync("v1/auth/email/verify", new VerifyRequest(challengeId, code, deviceId, device), cancellationToken);
        return (await ReadAsync<TokensResponse>(response, cancellationToken)).ToTokens();
    }

    public async Task<LinkChallenge> StartLinkAsync(Guid? deviceId, CancellationToken cancellationToken = default)
    {
        using var response = await PostAsync("v1/auth/link/start", new LinkStartRequest(deviceId, device), cancellationToken);
        var body = await ReadAsync<LinkStartResponse>(response, cancellationToken);
        return new LinkChallenge(body.UserCode, body.Url, body.PollSecret, body.Interval, body.ExpiresAt);
    }

    public async Task<LinkPoll> PollLinkAsync(string pollSecret, CancellationToken cancellationToken = default)
    {
        using var response = await PostAsync("v1/auth/link/poll", new LinkPollRequest(pollSecret), cancellationToken);
        var body = await ReadAsync<LinkPollResponse>(response, cancellationToken);
        // ToTokens runs only when the poll reply carries a session, so the LinkPoll holds no
        // tokens otherwise.
        return new LinkPoll(body.Status, body.Session?.ToTokens());
    }

    // --- wires -----------------------------------------------------------

    private async Task<HttpResponseMessage> PostAsync<TBody>(string path, TBody body, CancellationToken cancellationToken)
    {
        // The request is disposed when PostAsync returns, but a successful response is handed back
        // undisposed for the caller's using to release.
        using var request = new HttpRequestMessage(HttpMethod.Post, path)
        {
            Content = JsonContent.Create(body, options: _json),
        };
        request.Headers.TryAddWithoutValidation("MivoRa-Client", clientHeader);
        request.Headers.TryAddWithoutValidation("traceparent", ApiHeaders.Traceparent());
        // language() is read on each request, so a changed language applies to the next call, and
        // TryParseAdd skips a value it cannot parse instead of throwing.
        request.Headers.AcceptLanguage.TryParseAdd(language());

        HttpResponseMessage response;
        // The filter lets the exception propagate unchanged when no reach is set or NoAnswer
        // returns null for it.
        try
        {
            response = await httpClient.SendAsync(request, cancellationToken);
        }
        catch (Exception network) when (reach is not null && ApiClient.NoAnswer(network) is not null)
        {
            throw reach.Unreached(network, $"POST /{path}");
        }

        // Any response counts as answered, including error statuses, because the server was
        // reached.
        reach?.Answered();

        if (response.IsSuccessStatusCode)
        {
            return response;
        }

        // On an error status the response is disposed here after ReadErrorAsync reads it, since
        // the caller never receives it.
        using (response)
        {
            throw await ApiWire.ReadErrorAsync(response, cancellationToken);
        }
    }

    /// <summary>
    /// A JSON body of null becomes a JsonException naming the type, so callers never get a null
    /// model.
    /// </summary>
    private static async Task<T> ReadAsync<T>(HttpResponseMessage response, CancellationToken cancellationToken)
        => await response.Content.ReadFromJsonAsync<T>(_json, cancellationToken)
           ?? throw new JsonException($"Empty {typeof(T).Name}");

    /// <summary>
    /// Property names map to snake_case, for example ChallengeId to challenge_id, and null
    /// properties such as an absent DeviceId are left out of request bodies.
    /// </summary>
    private static readonly JsonSerializerOptions _json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    };

    private record StartRequest(string Email);

    private record VerifyRequest(Guid ChallengeId, string Code, Guid? DeviceId, DeviceDescription Device);

    private record ChallengeResponse(Guid ChallengeId, DateTimeOffset ExpiresAt, DateTimeOffset ResendAfter, int CodeLength);

    private record LinkStartRequest(Guid? DeviceId, DeviceDescription Device);

    private record LinkStartResponse(string UserCode, string Url, string PollSecret, int Interval, DateTimeOffset ExpiresAt);

    private record LinkPollRequest(string PollSecret);

    /// <summary>
    /// Session defaults to null, so a poll reply without a session still deserializes.
    /// </summary>
    private record LinkPollResponse(string Status, TokensResponse? Session = null);
}
