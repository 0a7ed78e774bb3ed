using MivoRa.Client.Logic.Servers.Contracts.Models;

namespace MivoRa.Client.Logic.Servers.Contracts;

/// <summary>
/// Provides access to the list of VPN server countries.
/// </summary>
public interface IServersLoader
{
    /// <summary>
    /// Gets the number of countries.
    /// </summary>
    /// <returns>The number of countries.</returns>
    int GetCountryCount();

    /// <summary>
    /// Gets the list of VPN server countries with their availability status.
    /// </summary>
    /// <returns>Read-only list of the countries.</returns>
    IReadOnlyList<Country> GetCountries();

    /// <summary>
    /// Checks whether any countries are present.
    /// </summary>
    /// <returns>True if there is at least one country.</returns>
    bool HasAnyCountries();

    /// <summary>
    /// Sets the list of countries.
    /// </summary>
    /// <param name="countries">List of countries to set.</param>
    void SetCountries(IEnumerable<Country> countries);
}
