using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Servers.Contracts;
using MivoRa.Client.Logic.Servers.Contracts.Models;
using MivoRa.Configurations.Contracts;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.ApiLogs;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MivoRa.Client.Logic.Auth.Connections;

/// <summary>
/// Keeps the catalog the API publishes about itself: which countries exist in this brand and
/// what is current for this client build. The countries go to the server selection; a build that
/// the catalog says is old gets an outdated notice. Refreshed after each sign-in and fails silently:
/// a catalog that cannot be fetched changes nothing, the app simply works on what it has.
/// </summary>
public class CatalogService(ApiClient api, IServersLoader servers, ILogger logger, IEventMessageSender events, IConfiguration configuration)
    : IEventMessageReceiver<LoggedInMessage>
{
    private readonly string _version = configuration.ClientVersion;

    /// <summary>
    /// The last catalog fetched; null until the first fetch succeeded.
    /// </summary>
    public Catalog? Current { get; private set; }

    /// <summary>
    /// Fetches the catalog once and applies it. Throws when the fetch fails.
    /// </summary>
    public async Task<Catalog> RefreshAsync(CancellationToken cancellationToken)
    {
        // A failed fetch throws here, before Current or anything else is touched, so the previous
        // catalog stays in force.
        Catalog catalog = await api.GetCatalogAsync(cancellationToken);
        // Current is replaced before the checks below, so it holds the catalog even when its
        // tunnel settings are not adopted.
        Current = catalog;

        // Served tunnel settings with problems are not adopted; the current attempt timeout stays.
        if (catalog.Tunnel?.Problems(catalog.TransportSelection?.GiveUpMs).Count == 0)
            api.AttemptTimeoutMs = catalog.Tunnel.ApiAttemptTimeoutMs;

        // Countries are replaced as a whole from the catalog; a catalog with an empty list leaves
        // the server selection with no countries.
        servers.SetCountries(catalog.Countries.Select(c => new Country { Code = c.Code, Availability = c.Availability }));

        // A catalog with no client block or no minimum version is handed to IsOlder as null, and
        // the outdated notice depends only on its answer.
        if (ClientRelease.IsOlder(_version, catalog.Client?.MinVersion))
        {
            logger.Warn<ApiErrorLog>($"This build {_version} is below the minimum {catalog.Client.MinVersion}: update required.");
            // Sent on every refresh that finds the build too old, so a sign-in repeated several
            // times sends the notice each time.
            events.Send(new ClientOutdatedMessage());
        }
        return catalog;
    }

    /// <summary>
    /// <see cref="RefreshAsync"/> without letting the fetch fail: signing in must not hinge on
    /// the catalog arriving.
    /// </summary>
    public async Task RefreshQuietlyAsync()
    {
        try
        {
            await RefreshAsync(CancellationToken.None);
        }
        catch (Exception ex)
        {
            // Cancellation cannot happen here because no token is passed, so anything caught is a
            // failed fetch or apply.
            logger.Error<ApiErrorLog>("The catalog could not be loaded.", ex);
        }
    }

    /// <inheritdoc/>
    public async void Receive(LoggedInMessage message) => await RefreshQuietlyAsync();
}
