using System.Text.Json;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Session;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>One country in the current catalog.</summary>
public sealed record CatalogCountry(string Code, string Availability);

/// <summary>
/// What the server wants every client to run with: the server list, the tunnel timings,
/// and — when set — the oldest app version it still talks to, with the store link to the
/// newest one. A server built before the version gate answers without it, and then no
/// client nags about updating.
/// </summary>
/// <param name="Client">The app releases the endpoint asks for; <c>null</c> when it has none.</param>
public sealed record Catalog(
    IReadOnlyList<CatalogCountry> Countries,
    TransportSelection TransportSelection,
    TunnelSettings Tunnel,
    ClientRelease? Client = null)
{
    /// <summary>The country that availability calls reachable without asking.</summary>
    public const string AVAILABLE = "available";

    /// <summary>The country that the endpoint flags as needing a working tunnel first.</summary>
    public const string DEGRADED = "degraded";

    /// <summary>The endpoint picks the server, so its order is the one the user sees.</summary>
    public string? QuickConnect =>
        Countries.FirstOrDefault(c => c.Availability == AVAILABLE)?.Code
        ?? Countries.FirstOrDefault(c => c.Availability == DEGRADED)?.Code;

    /// <summary>
    /// Every part but the server list is kept as a raw element, so one malformed section cannot
    /// fail the decode of the whole payload.
    /// </summary>
    private sealed record Raw(
        List<CatalogCountry> Countries,
        JsonElement? TransportSelection = null,
        JsonElement? Tunnel = null,
        JsonElement? Client = null);

    /// <summary>
    /// Reads a catalog, defaulting any piece the payload doesn't carry — an older endpoint,
    /// another client. The server list is the one thing the catalog cannot work without.
    /// </summary>
    public static Catalog Parse(string json)
    {
        // A payload without a readable server list still throws here; only the optional sections
        // default.
        var raw = ApiJson.Decode<Raw>(json);
        return new(raw.Countries, Optional<TransportSelection>(raw.TransportSelection),
            Optional<TunnelSettings>(raw.Tunnel), Optional<ClientRelease>(raw.Client));
    }

    /// <summary>A missing or malformed part defaults rather than failing the whole catalog.</summary>
    private static T? Optional<T>(JsonElement? value) where T : class
    {
        try
        {
            // Only a JSON object is decoded: a null, array or string in that slot reads as absent
            // rather than being coerced.
            return value is { ValueKind: JsonValueKind.Object } section ? ApiJson.Decode<T>(section) : null;
        }
        catch (JsonException)
        {
            // A section the record cannot bind becomes null, the same as one the server never
            // sent.
            return null;
        }
    }
}

/// <summary>
/// The oldest app version the server still talks to, and the newest — with the store link
/// that fetches it. A part the server hasn't set is null.
/// </summary>
/// <param name="MinVersion">Below this the server wants the client updated before connecting.</param>
/// <param name="LatestVersion">The version the store link serves.</param>
/// <param name="StoreUrl">The app's page in the store the platform actually reads.</param>
public sealed record ClientRelease(
    string? MinVersion = null,
    string? LatestVersion = null,
    string? StoreUrl = null)
{
    /// <summary>
    /// Whether <paramref name="version"/> is below <paramref name="other"/>: numbers side by
    /// side, a missing part reading as zero, anything that isn't numbers reading as not older.
    /// A client that cannot read its own version never nags about it, and a malformed string
    /// some validator slipped past cannot make the comparison throw.
    /// </summary>
    public static bool IsOlder(string version, string? other)
    {
        var yours = Parts(version);
        var theirs = other is null ? null : Parts(other);
        if (yours is null || theirs is null)
            return false;

        // Compares up to the longer version, padding the shorter with zeros, so "1.2" and "1.2.0"
        // are equal and "1.2" is older than "1.2.1".
        for (var i = 0; i < Math.Max(yours.Length, theirs.Length); i++)
        {
            var a = i < yours.Length ? yours[i] : 0L;
            var b = i < theirs.Length ? theirs[i] : 0L;
            if (a != b)
                return a < b;
        }
        // Equal versions are not older, so a client exactly at the minimum is never told to
        // update.
        return false;
    }

    /// <summary>The version's parts, or null when any of them isn't numbers.</summary>
    private static long[]? Parts(string text)
    {
        var parts = text.Split('.');
        // Each part is capped at nine digits so long.Parse cannot overflow, and an empty part such
        // as in "1..2" or "1." rejects the whole version.
        return parts.All(p => p.Length is > 0 and <= 9 && p.All(char.IsAsciiDigit))
            ? [.. parts.Select(long.Parse)]
            : null;
    }
}
