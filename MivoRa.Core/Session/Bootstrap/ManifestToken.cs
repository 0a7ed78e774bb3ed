using System.Collections.Generic;
using System.IO.Compression;

namespace MivoRa.Session.Bootstrap;

/// <summary>Finding signed manifests in a body: each "HVM1." token is base64url over the deflated lines of a signed manifest. Returns every one that decodes and is accepted, in order, so a stale or invalid first candidate can't hide a later valid one.</summary>
public static class ManifestToken
{
    const string Prefix = "HVM1.";
    const int MaxTag = 64;
    public const int MaxCandidates = 64;

    /// <summary>Every signed manifest in <paramref name="body"/> that decodes and that <paramref name="accept"/> takes, in order. At most MaxCandidates tokens are decoded, and scanning stops once MaxInflatedTotal bytes have been inflated.</summary>
    public static List<SignedManifest> Manifests(string body, Func<SignedManifest, bool> accept)
    {
        var result = new List<SignedManifest>();
        int index = 0;
        int decodes = 0;
        int remaining = MaxInflatedTotal;
        // Two budgets cover the whole body: MaxCandidates decodes and MaxInflatedTotal inflated
        // bytes. Together they bound the work any body can cause.
        while (decodes < MaxCandidates && remaining > 0)
        {
            int start = body.IndexOf(Prefix, index, StringComparison.Ordinal);
            if (start < 0) break;
            var (text, end) = TokenText(body, start + Prefix.Length);
            // Scanning resumes where the token text ended, so a rejected token is not found again.
            // The end is always past the prefix, so the loop advances.
            index = end;
            // Text that is not a token costs nothing from either budget.
            if (text is null) continue;
            decodes++;
            // Each token gets MaxInflated, or less once the total runs low. For example, after
            // 900,000 bytes only 148,576 remain for the next one.
            var (signed, used) = Decode(text, Math.Min(MaxInflated, remaining));
            remaining -= used;
            if (signed is not null && accept(signed))
                result.Add(signed);
        }
        return result;
    }

    /// <summary>A token's text, scanning from the character after the <c>HVM1.</c> prefix up to the '.' that ends it: base64url characters are kept; whitespace, quotes and backslashes are skipped; a '<' skips past a '>' within <see cref="MaxTag"/> characters. Null text when anything else comes first; the end is where scanning goes on.</summary>
    static (string? Text, int End) TokenText(string body, int start)
    {
        var sb = new System.Text.StringBuilder();
        int i = start;
        while (i < body.Length)
        {
            char c = body[i];
            if (IsTokenChar(c))
            {
                sb.Append(c);
                i++;
            }
            else if (c == '.')
            {
                // A prefix followed directly by '.' yields no text.
                return (sb.Length > 0 ? sb.ToString() : null, i + 1);
            }
            else if (c is '\t' or '\n' or '\r' or ' ' or '"' or '\\')
            {
                i++;
            }
            else if (c == '<')
            {
                int close = -1;
                for (int j = i; j < Math.Min(body.Length, i + MaxTag); j++)
                    if (body[j] == '>') { close = j; break; }
                // An unclosed '<' ends the token, and scanning resumes at the '<'.
                if (close < 0) { return (null, i); }
                i = close + 1;
                continue;
            }
            else { return (null, i); }
        }
        return (null, i);
    }

    static bool IsTokenChar(char c) => c is >= 'A' and <= 'Z' or >= 'a' and <= 'z'
        or >= '0' and <= '9' or '-' or '_';

    static (SignedManifest? Signed, int Used) Decode(string text, int limit)
    {
        var compressed = Base64Strict.Decode(text, urlSafe: true);
        if (compressed is null) return (null, 0);
        var (decompressed, used) = Inflate(compressed, limit);
        if (decompressed is null) return (null, used);
        var newline = System.Array.IndexOf(decompressed, (byte)'\n');
        var next = newline > 0 ? System.Array.IndexOf(decompressed, (byte)'\n', newline + 1) : -1;
        // Layout is first line, newline, second line, newline, trailing bytes. Both lines and the
        // trailing bytes must be non-empty. The trailing bytes are re-encoded as standard base64.
        if (next <= newline + 1 || next == decompressed.Length - 1) return (null, used);
        return (new SignedManifest(
            System.Text.Encoding.UTF8.GetString(decompressed, 0, newline),
            System.Convert.ToBase64String(decompressed, next + 1, decompressed.Length - next - 1),
            System.Text.Encoding.UTF8.GetString(decompressed, newline + 1, next - newline - 1)), used);
    }

    /// <summary>The most bytes a single token may inflate to.</summary>
    const int MaxInflated = 262_144;
    /// <summary>The most bytes all of a body's tokens together may inflate to before scanning stops.</summary>
    const int MaxInflatedTotal = 1_048_576;

    /// <summary>Inflates a token's bytes; null once the output passes <paramref name="limit"/> or the data is not valid deflate. The count is what was inflated either way.</summary>
    static (byte[]? Bytes, int Used) Inflate(byte[] compressed, int limit)
    {
        using var stream = new MemoryStream(compressed);
        using var deflate = new DeflateStream(stream, CompressionMode.Decompress);
        using var output = new MemoryStream();
        var buffer = new byte[8192];
        try
        {
            while (true)
            {
                int read = deflate.Read(buffer, 0, buffer.Length);
                if (read == 0) break;
                output.Write(buffer, 0, read);
                // The check follows each write, so up to 8192 bytes past the limit are inflated
                // and counted.
                if (output.Length > limit)
                    return (null, (int)output.Length);
            }
        }
        catch (InvalidDataException) { return (null, (int)output.Length); }
        return (output.ToArray(), (int)output.Length);
    }
}
