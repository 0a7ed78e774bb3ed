using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MivoRa.Session;

/// <summary>Something on the session API path failed. <see cref="Code"/> is the
/// machine-stable contract value and never localised text.</summary>
public sealed class ApiException : Exception
{
    /// <summary>
    /// Callers branch on Code, never on the message text; Status and RequestId are carried through
    /// exactly as passed in.
    /// </summary>
    public ApiException(int status, string code, string message, string requestId) : base(message)
    {
        Status = status;
        Code = code;
        RequestId = requestId;
    }

    public int Status { get; }
    public string Code { get; }
    public string RequestId { get; }
}

/// <summary>The API refused this build (426 <c>upgrade_required</c>). Platforms catch this to
/// offer the store.</summary>
public sealed class UpdateRequiredException : Exception
{
    /// <summary>
    /// The message is always the fixed "update required"; StoreUrl is the only payload and is
    /// stored as given, without any check here.
    /// </summary>
    public UpdateRequiredException(string storeUrl) : base("update required") => StoreUrl = storeUrl;
    public string StoreUrl { get; }
}

/// <summary>The connection was not ready.
/// <see cref="Unvouched"/> is set when the key was only in the unverified layer.</summary>
public sealed class ConnectionNotReadyException : Exception
{
    public ConnectionNotReadyException(bool timedOut, bool unvouched) : base("connection not ready")
    {
        TimedOut = timedOut;
        Unvouched = unvouched;
    }

    public bool TimedOut { get; }
    public bool Unvouched { get; }
}

/// <summary>The session API's JSON wire policy: snake_case names, exact field names, extra fields
/// ignored, and absent optional fields distinguished from defaulted required ones.</summary>
public static class ApiJson
{
    /// <summary>The one serializer options every Hub wire object is coded with.
    /// Property names are snake_case.</summary>
    public static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        RespectRequiredConstructorParameters = true,
        // No ASCII escaping: the signed blob's certificate fingerprint is '+'.
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    /// <summary>Decode a wire object. The object's own contract marks which members it requires, so no
    /// member is force-populated here; a missing required member surfaces as a decode failure.</summary>
    public static T Decode<T>(string json) => JsonSerializer.Deserialize<T>(json, Options) ?? throw new JsonException("null");

    /// <summary>Decode one nested member.</summary>
    public static T Decode<T>(JsonElement json) => JsonSerializer.Deserialize<T>(json, Options) ?? throw new JsonException("null");

    /// <summary>Encode <paramref name="value"/> to its wire JSON. Keys are snake_case; absent optional
    /// fields are omitted, never <c>null</c>.</summary>
    public static string Encode<T>(T value) => JsonSerializer.Serialize(value, Options);

    // Fails the decode when a required member is absent.
    internal static T Required<T>(T value, string name) where T : class
        => value is null ? throw new JsonException($"{name} is missing") : value;
}
