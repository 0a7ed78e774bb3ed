using System.Globalization;
using System.Resources;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Client.Settings.Contracts;

namespace MivoRa.Client.Localization;

/// <summary>
/// The strings of <c>Strings/Resources.resx</c> in the settings' language, falling back to English
/// for a language that has none of its own. A plural key has an <c>_One</c> and an <c>_Other</c>
/// form, chosen by the English rule as the strings are English.
/// </summary>
public class LocalizationProvider(IGlobalSettings settings) : ILocalizationProvider
{
    private static readonly ResourceManager _resources = Strings.Resources.ResourceManager;

    private CultureInfo Culture => CultureInfo.GetCultureInfo(settings.Language);

    /// <summary>A key with no string shows as itself, so a missing one is seen rather than blank.</summary>
    public string Get(string key) => _resources.GetString(key, Culture) ?? key;

    public string GetFormat(string key, params object[] args) => string.Format(Culture, Get(key), args);

    public string GetPluralFormat(string key, long number) =>
        string.Format(Culture, Get(key + (number == 1 ? "_One" : "_Other")), number);
}
