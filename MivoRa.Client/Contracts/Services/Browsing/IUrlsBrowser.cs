namespace MivoRa.Client.Contracts.Services.Browsing;

public interface IUrlsBrowser
{
    string TermsOfUse { get; }

    string PrivacyPolicy { get; }

    /// <summary>The account's page on the web, where access is bought.</summary>
    string Account { get; }

    void BrowseTo(string url);
}
