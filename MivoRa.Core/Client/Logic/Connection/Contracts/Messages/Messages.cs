using MivoRa.Client.Logic.Connection.Contracts.Enums;

namespace MivoRa.Client.Logic.Connection.Contracts.Messages;

/// <summary>
/// Sent only when the status differs from the one last applied.
/// </summary>
public class ConnectionStatusChangedMessage
{
    public required ConnectionStatus ConnectionStatus { get; init; }
}
