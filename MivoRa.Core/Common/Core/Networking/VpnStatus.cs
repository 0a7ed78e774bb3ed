namespace MivoRa.Common.Core.Networking;

/// <summary>The service's connection status as the client sees it (TunnelErrors.Status).</summary>
public enum VpnStatus
{
    NotConnected,
    Connecting,
    FullyConnected,
    PauseConnection,
}
