namespace MivoRa.Client.Logic.Servers.Contracts.Models;

/// <summary>
/// Represents the root structure of the servers file.
/// Contains the list of VPN server countries.
/// </summary>
public class ServersFile
{
    /// <summary>
    /// Gets or initializes the list of VPN server countries.
    /// </summary>
    public List<Country> Countries { get; init; } = [];
}
