namespace MivoRa.Client.Logic.Connection.Contracts.Enums;

/// <summary>
/// How the API's requests leave this machine while the tunnel is in its current state: None with
/// no tunnel, Direct and Around past it, Tunnel through it.
/// </summary>
public enum TunnelRoute
{
    None,
    Direct,
    Tunnel,
    Around,
}

/// <summary>What asked for a connect or a disconnect.</summary>
public enum ConnectionTrigger
{
    Logout,
}

public enum ConnectionStatus
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
}
