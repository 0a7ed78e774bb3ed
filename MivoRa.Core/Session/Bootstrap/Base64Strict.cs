namespace MivoRa.Session.Bootstrap;

/// <summary>Strict (standard or URL-safe) base64 decoding: only the chosen alphabet's characters, at most two trailing '=',
/// and a total length that is a multiple of 4 when padding is given — everything else is null.</summary>
public static class Base64Strict
{
    public static byte[]? Decode(string value, bool urlSafe)
    {
        var unpadded = value.AsSpan();
        int pad = 0;
        // At most two '=' are stripped. A third one stays in and fails the alphabet check.
        while (unpadded.Length > 0 && unpadded[^1] == '=' && pad < 2)
        {
            unpadded = unpadded[..^1];
            pad++;
        }
        // Padded input must have a length that is a multiple of four. Unpadded input may have any
        // length except 1 mod 4.
        if (pad > 0 && value.Length % 4 != 0) return null;
        // A single leftover character cannot carry a whole byte.
        if (unpadded.Length % 4 == 1) return null;
        // Re-pad to a multiple of four for Convert.FromBase64String.
        var sb = new System.Text.StringBuilder(unpadded.Length + 3);
        foreach (var c in unpadded)
        {
            bool valid = c is >= 'A' and <= 'Z' or >= 'a' and <= 'z' or >= '0' and <= '9' ||
                         (urlSafe ? c is '-' or '_' : c is '+' or '/');
            if (!valid) return null;
            sb.Append(c switch { '-' => '+', '_' => '/', _ => c });
        }
        // For example, "QUI" becomes "QUI=".
        while (sb.Length % 4 != 0)
            sb.Append('=');
        return Convert.FromBase64String(sb.ToString());
    }
}
