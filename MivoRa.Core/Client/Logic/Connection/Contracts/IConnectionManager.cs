using MivoRa.Client.Logic.Connection.Contracts.Enums;

namespace MivoRa.Client.Logic.Connection.Contracts;

/// <summary>
/// The client's side of the tunnel: what the service last reported, and the calls that ask it
/// to connect or disconnect.
/// </summary>
public interface IConnectionManager
{
    /// <summary>A connect is getting its tunnel request before the service has it.</summary>
    bool IsPreparing { get; }

    bool IsConnecting { get; }

    bool IsDisconnected { get; }

    /// <summary>The way the API's requests take while the tunnel is in this state.</summary>
    TunnelRoute TunnelRoute { get; }

    /// <summary>
    /// Connects to the exit country, or the catalog's choice when null. Fails with
    /// <see cref="ConnectFailedException"/>.
    /// </summary>
    Task ConnectAsync(string? exitCountryCode, CancellationToken cancellationToken);

    Task DisconnectAsync(ConnectionTrigger trigger);
}
