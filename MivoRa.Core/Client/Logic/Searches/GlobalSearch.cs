/*
 * Filters the countries from the servers loader down to those matching a search input, passing
 * each country's localized name to the matcher alongside the country itself. The input is
 * normalized once, before any country is checked.
 */
using System.Collections.Generic;
using System.Linq;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Client.Localization.Extensions;
using MivoRa.Client.Logic.Searches.Contracts;
using MivoRa.Client.Logic.Servers.Contracts;
using MivoRa.Client.Logic.Servers.Contracts.Models;

namespace MivoRa.Client.Logic.Searches;

public class GlobalSearch : IGlobalSearch
{
    private readonly IServersLoader _serversLoader;
    private readonly ILocalizationProvider _localizer;

    public GlobalSearch(IServersLoader serversLoader, ILocalizationProvider localizer)
    {
        _serversLoader = serversLoader;
        _localizer = localizer;
    }

    public List<Country> Search(string input)
    {
        input = SearchMatcher.NormalizeInput(input);
        // Checked after normalizing, so input that normalizes to blank returns an empty list
        // rather than every country.
        if (string.IsNullOrWhiteSpace(input))
        {
            return new List<Country>();
        }

        return _serversLoader.GetCountries()
            .Where(c => SearchMatcher.MatchesCountry(c, _localizer.GetCountryName(c.Code), input))
            .ToList();
    }
}
