using MivoRa.Common.Core.Networking;

namespace MivoRa.Client.Logic.Connection.Contracts;

/// <summary>A connect that failed, with the error the user is shown.</summary>
public sealed class ConnectFailedException(VpnError error, string? message, Exception? innerException)
    : Exception(message ?? $"Connect failed: {error}", innerException)
{
    public VpnError Error { get; } = error;

    /// <summary>The report filed for this failure, once one was.</summary>
    public string? ReportId { get; set; }
}
