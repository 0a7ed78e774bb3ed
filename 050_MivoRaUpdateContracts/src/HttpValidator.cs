using System.Text.Json;
using System.Text.Json.Serialization;

namespace MivoRa.Update.Contracts;

/// <param name="ETag">The entity tag, the validator of preference — it names the exact copy.</param>
/// <param name="LastModified">The date it was last modified, for the copies that answer no entity tag.</param>
public sealed record HttpValidator(
    [property: JsonPropertyName("etag")] string? ETag,
    [property: JsonPropertyName("last_modified")] string? LastModified
)
{
    /// <summary>
    /// The validator a response names, or nothing at all where the server names none.
    /// </summary>
    public static HttpValidator? Of(HttpResponseMessage response)
    {
        /* A weak validator ("W/…") names a freshness, not the copy itself: it cannot tell one partial file from another. */
        string? entity = response.Headers.ETag is { IsWeak: false } tag ? tag.ToString() : null;
        string? modified =
            response.Content.Headers.LastModified is { } date ? date.ToString("R") : null;
        return entity is null && modified is null ? null : new HttpValidator(entity, modified);
    }

    /// <summary>
    /// The validator to name in <c>If-Range</c>.
    /// </summary>
    public string? IfRange => ETag ?? LastModified;

    /// <summary>
    /// Whether two validators name the same copy; null where they share no field to compare.
    /// </summary>
    public bool? SameAs(HttpValidator other)
    {
        bool known = false;
        if (ETag is not null && other.ETag is not null)
        {
            // Any field that both sides have and that differs settles it as a different copy, even
            // when the other field matches.
            if (ETag != other.ETag)
            {
                return false;
            }

            known = true;
        }

        if (LastModified is not null && other.LastModified is not null)
        {
            if (LastModified != other.LastModified)
            {
                return false;
            }

            known = true;
        }

        // Null rather than false: two validators naming different kinds of field say nothing about
        // each other.
        return known ? true : null;
    }

    /// <summary>
    /// The validator saved beside a partial file; null where there is none, it cannot be read, or it names nothing.
    /// </summary>
    public static HttpValidator? Load(string path)
    {
        try
        {
            HttpValidator? read =
                File.Exists(path)
                    ? JsonSerializer.Deserialize<HttpValidator>(File.ReadAllText(path))
                    : null;
            // A file with neither field would make IfRange null, so it is treated as no validator.
            return read is null || (read.ETag is null && read.LastModified is null) ? null : read;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public void Save(string path) => File.WriteAllText(path, JsonSerializer.Serialize(this));
}
