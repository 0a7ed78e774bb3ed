namespace MivoRa.Session.Vpn;

using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Why a tunnel request cannot start. Checked before any VPN server access is attempted: a
/// request that cannot succeed should leave the current session untouched.
/// </summary>
public sealed record StartRefusal(string Diagnostic, string? Message = null, string Result = "invalid_configuration");

/// <summary>The end a client reports when its tunnel comes down: the observation
/// "protocol/stage/result" and a 32-digit lowercase hex failure id.</summary>
public sealed record ClientEnd
{
    public const string EndHeader = "MivoRa-End";
    public const string FailureHeader = "MivoRa-Failure";

    public string? End { get; }
    public string? Failure { get; }

    private ClientEnd(string? end, string? failure)
    {
        End = end;
        Failure = failure;
    }

    /// <summary>
    /// Keeps each half only when it is well formed; an all-zero failure id counts as none.
    /// Null when neither half is left.
    /// </summary>
    public static ClientEnd? Of(string? end, string? failure)
    {
        // Needs exactly three non-empty parts split by '/'. Each part takes printable ASCII except
        // '/', and the whole end is at most 64 characters.
        var validEnd = end is not null && end.Length <= 64 && EndShape.IsMatch(end) ? end : null;
        // Uppercase hex fails the pattern, and an id of 32 zeros is dropped as no id.
        var validFailure = failure is not null && FailureShape.IsMatch(failure) && failure.Any(c => c != '0')
            ? failure
            : null;
        // Each half is kept or dropped on its own, so a valid end survives a bad failure id.
        return validEnd is not null || validFailure is not null ? new ClientEnd(validEnd, validFailure) : null;
    }

    private static readonly Regex EndShape =
        new(@"^[\x20-\x2e\x30-\x7e]+/[\x20-\x2e\x30-\x7e]+/[\x20-\x2e\x30-\x7e]+\z");

    private static readonly Regex FailureShape = new(@"^[0-9a-f]{32}\z");
}
