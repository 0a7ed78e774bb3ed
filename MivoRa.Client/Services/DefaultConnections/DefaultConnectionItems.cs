using MivoRa.Client.Common.Enums;

namespace MivoRa.Client.Services.DefaultConnections;

/// <summary>A choice of the connection made by default.</summary>
public class DefaultConnectionItem
{
    public required string Header { get; init; }
}

/// <summary>A recent connection offered as the default one.</summary>
public class RecentDefaultConnectionItem : DefaultConnectionItem
{
    public required string ExitCountryCode { get; init; }

    public FlagType FlagType { get; init; }

    public string? SubHeader { get; init; }
}
