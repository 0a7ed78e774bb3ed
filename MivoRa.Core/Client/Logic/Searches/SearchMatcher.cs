using MivoRa.Client.Logic.Servers.Contracts.Models;

namespace MivoRa.Client.Logic.Searches;

/// <summary>How typed text is compared with a country: its code whole, or any part of its name,
/// ignoring case and surrounding spaces.</summary>
public static class SearchMatcher
{
    public static string NormalizeInput(string? input) => input?.Trim() ?? string.Empty;

    public static bool MatchesCountry(Country country, string name, string input) =>
        country.Code.Equals(input, StringComparison.OrdinalIgnoreCase)
        || name.Contains(input, StringComparison.CurrentCultureIgnoreCase);
}
