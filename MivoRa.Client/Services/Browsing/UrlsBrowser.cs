using System.Diagnostics;
using System.Text.Json.Nodes;
using MivoRa.Client.Contracts.Services.Browsing;
using MivoRa.Configurations.Defaults;

namespace MivoRa.Client.Services.Browsing;

/// <summary>
/// The addresses come from <c>terms_url</c>, <c>privacy_url</c> and <c>account_url</c> in the
/// environment file beside the program; none is built in, and a missing one is empty.
/// </summary>
public class UrlsBrowser : IUrlsBrowser
{
    private readonly JsonNode? _environment = File.Exists(ApiEnvironments.FilePath)
        ? JsonNode.Parse(File.ReadAllText(ApiEnvironments.FilePath))
        : null;

    public string TermsOfUse => Read("terms_url");

    public string PrivacyPolicy => Read("privacy_url");

    public string Account => Read("account_url");

    /// <summary>Opens the address in the user's browser.</summary>
    public void BrowseTo(string url)
    {
        if (url.Length > 0)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })?.Dispose();
        }
    }

    private string Read(string name) => _environment?[name]?.GetValue<string>() ?? string.Empty;
}
