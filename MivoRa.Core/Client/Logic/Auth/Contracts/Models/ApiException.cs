using System;
using System.Net;

namespace MivoRa.Client.Logic.Auth.Contracts.Models;

/// <summary>
/// One non-2xx API response.
/// </summary>
/// <remarks>
/// <see cref="Exception.Message"/> is raw server text. Anything
/// user-facing should be looked up by <see cref="Code"/>, not taken from
/// the message.
/// </remarks>
public class ApiException(HttpStatusCode status, string code, string message,
    string? requestId, DateTimeOffset? resetsAt) : Exception(message)
{
    /// <summary>The HTTP status.</summary>
    public HttpStatusCode Status { get; } = status;

    /// <summary>
    /// Machine-readable error code. Never translate this.
    /// </summary>
    public string Code { get; } = code;

    /// <summary>Server correlation id, for the support screen to show on copy.</summary>
    public string? RequestId { get; } = requestId;

    /// <summary>
    /// When the condition behind the error resets, if the server said.
    /// </summary>
    public DateTimeOffset? ResetsAt { get; } = resetsAt;

    /// <summary>
    /// Sorts the raw code into a known kind; any code not listed, including a new one the server
    /// adds later, falls to Other rather than throwing. The strings must match the server exactly
    /// and case-sensitively, so "Rate_Limited" lands in Other. NotSignedIn below relies on
    /// "unauthenticated" mapping to Unauthenticated, so the local and server cases are handled
    /// alike.
    /// </summary>
    public ApiErrorKind Kind => Code switch
    {
        "unauthenticated"     => ApiErrorKind.Unauthenticated,
        "no_access"           => ApiErrorKind.NoAccess,
        "country_unavailable" => ApiErrorKind.CountryUnavailable,
        "country_unknown"     => ApiErrorKind.CountryUnknown,
        "reconnect_required"  => ApiErrorKind.ReconnectRequired,
        "rate_limited"        => ApiErrorKind.RateLimited,
        "unavailable"         => ApiErrorKind.Unavailable,
        "update_required"     => ApiErrorKind.UpdateRequired,
        "conflict"            => ApiErrorKind.Conflict,
        "capacity_exhausted"  => ApiErrorKind.CapacityExhausted,
        _                     => ApiErrorKind.Other,
    };

    /// <summary>
    /// Minted locally when there is no session to use — not a server
    /// response, so there is no request id.
    /// </summary>
    public static ApiException NotSignedIn() =>
        new(HttpStatusCode.Unauthorized, "unauthenticated", "Not signed in", null, null);
}
