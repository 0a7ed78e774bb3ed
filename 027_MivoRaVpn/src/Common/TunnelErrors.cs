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
            TunnelEndReason.UserRequested        => VpnError.None,
            TunnelEndReason.Timeout              => VpnError.ConnectionTimedOut,
            TunnelEndReason.Declined             => VpnError.GeneralError,
            TunnelEndReason.AllTokensExhausted   => VpnError.PreSharedKeyProblem,
            TunnelEndReason.HandshakeFailed      => VpnError.ConnectionError,
            TunnelEndReason.TunnelLost           => egressUnanswered > 0 ? VpnError.TunnelServerCommunicationLost : VpnError.InternetConnectionDown,
            TunnelEndReason.LinkProtocolProblem  => VpnError.ApiVersionError,
            TunnelEndReason.SystemError          => VpnError.UserModeApiSystemException,
            TunnelEndReason.KernelModeApiFailure => VpnError.KernelModeApiException,
            TunnelEndReason.SystemNetworkChanged => VpnError.ServerNetworkReset,
            _ => throw new ArgumentOutOfRangeException(nameof(reason), reason, "every end reason has its own error"),
        };
    }

    /// <summary>
    /// Disconnecting shows as a paused connection. An unknown phase throws.
    /// </summary>
    public static VpnStatus Status(ConnectionPhase phase)
    {
        return phase switch
        {
            ConnectionPhase.Connecting => VpnStatus.Connecting,
            ConnectionPhase.Connected => VpnStatus.FullyConnected,
            ConnectionPhase.Disconnecting => VpnStatus.PauseConnection,
            ConnectionPhase.DisconnectFailed => VpnStatus.DisconnectionFailed,
            ConnectionPhase.Idle or ConnectionPhase.Disconnected => VpnStatus.NotConnected,
            _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null),
        };
    }
}
