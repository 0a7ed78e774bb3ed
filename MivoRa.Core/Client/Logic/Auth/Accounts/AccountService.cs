/*
 * Holds a snapshot of the signed-in account, refreshed from the API on login and cleared on
 * logout. RefreshAsync fetches the account, stores an AccountInfo in Current, identifies the user
 * to Reporting when stored tokens exist, then sends AccountChangedMessage. A rejected token
 * triggers logout instead, while the listed network and API failures are only logged, leaving
 * Current as it was.
 */
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Logging.Contracts.Events.ApiLogs;
using MivoRa.Logging.Contracts;
using MivoRa.Observability;

namespace MivoRa.Client.Logic.Auth.Accounts;

/// <summary>
/// Keeps the user's account: who they are, what their access is worth and which plan they are on.
/// </summary>
public class AccountService :
    IAccountService,
    IEventMessageReceiver<LoggedInMessage>,
    IEventMessageReceiver<LoggedOutMessage>
{
    private readonly ApiClient api;
    private readonly IUserAuthenticator authenticator;
    private readonly ISessionStore sessions;
    private readonly IEventMessageSender eventMessageSender;
    private readonly ILogger logger;

    public AccountService(
        ApiClient api,
        IUserAuthenticator authenticator,
        ISessionStore sessions,
        IEventMessageSender eventMessageSender,
        ILogger logger)
    {
        this.api = api;
        this.authenticator = authenticator;
        this.sessions = sessions;
        this.eventMessageSender = eventMessageSender;
        this.logger = logger;
    }

    public AccountInfo? Current { get; private set; }

    public async Task RefreshAsync()
    {
        try
        {
            var account = await api.GetAccountAsync();

            // AccessUntil is forced to null when HasAccess is false, so Current never carries an
            // expiry for an account without access.
            Current = new AccountInfo(
                Email: account.Email?.Address,
                HasAccess: account.HasAccess,
                AccessUntil: account.HasAccess ? account.AccessUntil : null,
                Plan: account.CurrentPlan);

            // Missing tokens only skip identification; the change message is still sent below.
            var tokens = sessions.Load().Tokens;
            if (tokens is not null)
            {
                // The email is passed only when verified, otherwise null.
                Reporting.Identify(
                    tokens.AccountId.ToString(),
                    account.Email is { Verified: true } email ? email.Address : null,
                    tokens.DeviceId.ToString());
            }

            eventMessageSender.Send<AccountChangedMessage>(new AccountChangedMessage());
        }
        catch (ApiException ex) when (ex.Kind == ApiErrorKind.Unauthenticated)
        {
            // This filter must stay before the general catch, which also matches ApiException and
            // would otherwise swallow the logout.
            await authenticator.LogoutAsync(LogoutReason.TokenRejected);
        }
        catch (Exception ex) when (
            ex is ApiException or HttpRequestException or OperationCanceledException or IOException or
            MivoRa.Session.Bootstrap.ManifestException)
        {
            // Exceptions outside this list propagate to the caller.
            logger.Error<ApiErrorLog>("The account could not be read.", ex);
        }
    }

    /// <summary>
    /// Returns before the refresh finishes, so senders cannot await it.
    /// </summary>
    public async void Receive(LoggedInMessage message) => await RefreshAsync();

    public void Receive(LoggedOutMessage message)
    {
        // Listeners get the same change message as after a refresh and find Current empty.
        Current = null;
        eventMessageSender.Send<AccountChangedMessage>(new AccountChangedMessage());
    }
}
