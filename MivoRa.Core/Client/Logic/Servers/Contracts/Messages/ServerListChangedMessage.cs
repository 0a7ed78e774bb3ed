namespace MivoRa.Client.Logic.Servers.Contracts.Messages;

/// <summary>
/// Message published when the server list is updated.
/// </summary>
public class ServerListChangedMessage
{
}
