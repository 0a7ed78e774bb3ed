using MivoRa.Common.Core.Networking;

namespace MivoRa.Client.Logic.Connection.Contracts.Messages;

/// <summary>
/// Sent for each newly applied state whose error is not None.
/// </summary>
public class ConnectionErrorMessage
{
    public required VpnError VpnError { get; init; }
}
