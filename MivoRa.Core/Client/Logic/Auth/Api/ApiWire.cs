using System.Net.Http.Json;
using System.Text.Json;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Session;
using ApiException = MivoRa.Client.Logic.Auth.Contracts.Models.ApiException;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// Reads the API's wire format — the JSON case rule of MivoRa.Session,
/// and an error body the error model — so every call site in the library speaks
/// the same one without repeating its own case rule, or its own error decoding.
/// </summary>
internal static class ApiWire
{
    /// <summary>A 2xx body that is JSON <c>null</c> is a broken server, not an empty result.</summary>
    public static async Task<T> ReadAsync<T>(HttpResponseMessage response, CancellationToken cancellationToken) =>
        await response.Content.ReadFromJsonAsync<T>(ApiJson.Options, cancellationToken)
            ?? throw new JsonException($"Empty {typeof(T).Name}");

    /// <summary>
    /// The API's <c>{"error":{"code","message","request_id"}}</c> envelope, or a
    /// synthetic one from the status when the body is not of that shape.
    /// </summary>
    public static async Task<ApiException> ReadErrorAsync(HttpResponseMessage response, CancellationToken cancellationToken)
    {
        // The header's request id serves as fallback when the body carries none.
        string? requestId = response.Headers.TryGetValues("X-Request-Id", out var values)
            ? values.FirstOrDefault() : null;
        try
        {
            ErrorBody? error = (await response.Content.ReadFromJsonAsync<ErrorEnvelope>(ApiJson.Options, cancellationToken))?.Error;
            if (error?.Code is not null)
                return new(response.StatusCode, error.Code, error.Message ?? string.Empty, error.RequestId ?? requestId, error.ResetsAt);
        }
        catch (JsonException) { }
        catch (NotSupportedException) { }
        // An empty code marks an error the server did not describe; the message carries only the
        // status, for example "HTTP 503".
        return new(response.StatusCode, string.Empty, $"HTTP {(int)response.StatusCode}", requestId, null);
    }

    private record ErrorEnvelope(ErrorBody? Error = null);

    private record ErrorBody(string? Code = null, string? Message = null, string? RequestId = null, DateTimeOffset? ResetsAt = null);
}
