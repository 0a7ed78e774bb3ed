using MivoRa.Client.Localization.Contracts;

namespace MivoRa.Client.Localization.Contracts
{
    /// <summary>The app's strings in the current language, by resource key.</summary>
    public interface ILocalizationProvider
    {
        string Get(string key);

        string GetFormat(string key, params object[] args);

        /// <summary>The form of the string that fits the number, with the number put in.</summary>
        string GetPluralFormat(string key, long number);
    }
}

namespace MivoRa.Client.Localization.Extensions
{
    public static class LocalizationProviderExtensions
    {
        /// <summary>A country's name, under the key <c>Country_</c> and its upper-case code ("Country_DE").</summary>
        public static string GetCountryName(this ILocalizationProvider provider, string countryCode) =>
            provider.Get("Country_" + countryCode.ToUpperInvariant());
    }
}
