using System.Text;

namespace MivoRa.Session.Bootstrap;

/// <summary>Reading response bodies with a size limit.</summary>
public static class HttpBodies
{
    /// <summary>The body as UTF-8 text; an IOException once it runs past <paramref name="max"/> bytes.</summary>
    public static async Task<string> ReadBounded(this HttpContent content, int max, CancellationToken ct)
    {
        await using var stream = await content.ReadAsStreamAsync(ct);
        var buffer = new MemoryStream();
        var chunk = new byte[8192];
        int read;
        while ((read = await stream.ReadAsync(chunk, ct)) > 0)
        {
            buffer.Write(chunk, 0, read);
            // Checked after each chunk, so up to 8192 bytes past max are buffered before the
            // throw. A body of exactly max bytes is accepted.
            if (buffer.Length > max)
                throw new IOException($"response body over {max} bytes");
        }
        // GetBuffer's array may run past the data, so the stream length bounds the decode.
        return Encoding.UTF8.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
    }
}
