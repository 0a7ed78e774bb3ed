using MivoRa.Common.Core.Networking;
using MivoRa.Session;

namespace MivoRa.Vpn.Common;

/// <summary>
/// The single mapping from the engine's end reasons to the shell's closed vocabulary.
/// </summary>
public static class TunnelErrors
{
    /// <summary>
    /// An end reason with no arm throws rather than falling back to a general error.
    /// </summary>
    public static VpnError Of(TunnelEndReason reason, int egressUnanswered = 0)
    {
        return reason switch
        {
            TunnelEndReason.UserDisconnected     => VpnError.None,
            TunnelEndReason.LeaseExpired         => VpnError.ConnectionTimedOut,
            TunnelEndReason.SessionEnded         => VpnError.GeneralError,
            TunnelEndReason.AccessEnded or TunnelEndReason.Revoked => VpnError.PreSharedKeyProblem,
            TunnelEndReason.ExitUnavailable      => VpnError.ConnectionError,
            TunnelEndReason.ServersUnreachable   => egressUnanswered > 0 ? VpnError.TunnelServerCommunicationLost : VpnError.InternetConnectionDown,
            TunnelEndReason.NetworkInterference  => VpnError.NetworkBlocked,
            TunnelEndReason.SessionNotReady      => VpnError.NotReady,
            TunnelEndReason.Failed               => VpnError.GeneralError,
            _ => throw new ArgumentOutOfRangeException(nameof(reason), reason, "every end reason has its own error"),
        };
    }

    /// <summary>
    /// Disconnecting shows as a paused connection, reconnecting as connecting; a failed tunnel is
    /// not connected (its error says why). An unknown phase throws.
    /// </summary>
    public static VpnStatus Status(ConnectionPhase phase)
    {
        return phase switch
        {
            ConnectionPhase.Connecting or ConnectionPhase.Reconnecting => VpnStatus.Connecting,
            ConnectionPhase.Connected => VpnStatus.FullyConnected,
            ConnectionPhase.Disconnecting => VpnStatus.PauseConnection,
            ConnectionPhase.Failed or ConnectionPhase.Disconnected => VpnStatus.NotConnected,
            _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null),
        };
    }
}
