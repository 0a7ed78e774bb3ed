namespace MivoRa.Client.Logic.Servers.Contracts.Models;

/// <summary>
/// Represents a VPN server country with its availability status.
/// </summary>
public class Country
{
    /// <summary>
    /// Gets or initializes the country code.
    /// </summary>
    public required string Code { get; init; }

    /// <summary>
    /// Gets or initializes the availability status of the country.
    /// Defaults to "available".
    /// </summary>
    public string Availability { get; init; } = "available";
}
