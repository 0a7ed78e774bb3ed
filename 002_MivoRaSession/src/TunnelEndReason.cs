namespace MivoRa.Session;

public enum TunnelEndReason
{
    /// <summary>
    /// UserDisconnected is zero, so an unassigned field reads as this.
    /// </summary>
    UserDisconnected,
    SessionEnded,
    AccessEnded,
    LeaseExpired,
    Revoked,
    ServersUnreachable,
    NetworkInterference,
    SessionNotReady,
    ExitUnavailable,
    Failed,
}
