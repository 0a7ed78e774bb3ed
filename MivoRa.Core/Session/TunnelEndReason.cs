namespace MivoRa.Session;

/// <summary>
/// Why the tunnel ended; one definition for MivoRa.Session and MivoRa.Session.Vpn alike. Every
/// transition is routed through <see cref="Vpn.TunnelEndPolicy"/>.
/// </summary>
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
