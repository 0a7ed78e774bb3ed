// The API's wire format on the stand-in's side: snake_case JSON, the error envelope, bearer tokens.
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using MivoRa.Session;

namespace MivoRa.StandIns.Api;

internal static class Wire
{
    private static readonly JsonSerializerOptions Read = new(JsonSerializerDefaults.Web) { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

    public static IResult Json(object value, int status = 200) => Results.Json(value, ApiJson.Options, statusCode: status);

    public static IResult Error(int status, string code, string message, DateTimeOffset? resetsAt = null) =>
        Json(new { Error = new { Code = code, Message = message, RequestId = Guid.NewGuid().ToString("N"), ResetsAt = resetsAt } }, status);

    public static IResult Unauthenticated() => Error(401, "unauthenticated", "Sign in again.");

    /// <summary>The request body, or null when it is missing or not JSON of that shape.</summary>
    public static async Task<T?> Body<T>(HttpContext context) where T : class
    {
        try { return await context.Request.ReadFromJsonAsync<T>(Read); }
        catch (Exception e) when (e is JsonException or InvalidOperationException) { return null; }
    }

    /// <summary>What the request's bearer token grants, while it is live. Callers hold the state's gate.</summary>
    public static Grant? Bearer(HttpContext context, ApiState state)
    {
        string header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.Ordinal)
            && state.AccessTokens.TryGetValue(header["Bearer ".Length..], out Grant? grant)
            && grant.ExpiresAt > DateTimeOffset.UtcNow ? grant : null;
    }

    public static object Tokens((string Access, string Refresh, Grant Grant) issued) => new
    {
        AccessToken = issued.Access,
        RefreshToken = issued.Refresh,
        ExpiresAt = issued.Grant.ExpiresAt,
        DeviceId = issued.Grant.DeviceId,
        Account = new { Id = issued.Grant.Account.Id },
    };
}
