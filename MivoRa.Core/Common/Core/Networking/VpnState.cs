namespace MivoRa.Common.Core.Networking;

/// <summary>
/// One published state of the tunnel. An ended state carries the end summary and failure id the
/// lease release reports, and the lease's end.
/// </summary>
public sealed record VpnState(
    VpnStatus Status,
    VpnError Error,
    string SessionId,
    string? CountryCode,
    string? End = null,
    string? Failure = null,
    DateTimeOffset? LeaseEnd = null);
