using System.Threading;
using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Common.Core.Networking;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.Settings.Contracts;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.UserLogs;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Client.Logic.Auth;

/// <summary>
/// Signs users in and out. A sign-out first stores the session without tokens and marked as signing
/// out, and clears that mark only once the tunnel is known to be down. A launch that finds the mark
/// ends the leftover tunnel.
/// </summary>
public class UserAuthenticator : IUserAuthenticator,
    IEventMessageReceiver<ConnectionErrorMessage>,
    IEventMessageReceiver<ConnectionStatusChangedMessage>,
    IEventMessageReceiver<SignedOutByServerMessage>
{
    /// <summary>Longest a sign-in or sign-out may wait for the tunnel to go down.</summary>
    private static readonly TimeSpan DisconnectBound = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Guards only the check-and-set at the start of a sign-out, so two concurrent sign-outs cannot
    /// both pass it. Other status writes do not take it.
    /// </summary>
    private readonly Lock _status = new();
    private readonly ILogger _logger;
    private readonly IEventMessageSender _eventMessageSender;
    private readonly ISessionStore _sessionStore;
    private readonly ISettings _settings;
    private readonly IConnectionManager _connectionManager;
    private readonly ApiClient _api;
    private readonly TimeProvider _time;

    /// <summary>
    /// 1 while a sign-out an earlier run could not finish waits for the service's state, so the
    /// sign-out finishes when that state next comes in.
    /// </summary>
    private int _cutShortSignOut;

    /// <summary>
    /// Set by the service's first state on the bus. Volatile — the bus pumps on another thread.
    /// </summary>
    private volatile bool _isServiceStateIn;

    public AuthenticationStatus AuthenticationStatus { get; private set; }
    public bool IsLoggedIn => AuthenticationStatus == AuthenticationStatus.LoggedIn;
    public bool? IsAutoLogin { get; private set; }

    public UserAuthenticator(
        ILogger logger,
        IEventMessageSender eventMessageSender,
        ISessionStore sessionStore,
        ISettings settings,
        IConnectionManager connectionManager,
        ApiClient api,
        TimeProvider? time = null)
    {
        _logger = logger;
        _eventMessageSender = eventMessageSender;
        _sessionStore = sessionStore;
        _settings = settings;
        _connectionManager = connectionManager;
        _api = api;
        _time = time ?? TimeProvider.System;
    }

    /// <summary>
    /// Async void because the bus calls receivers synchronously. LogoutAsync reports its own
    /// failures, so none should reach this point.
    /// </summary>
    public async void Receive(ConnectionErrorMessage message)
    {
        if (message.VpnError == VpnError.GatewayEndpointNotReady)
            await LogoutAsync(LogoutReason.SignedOutByServer);
    }

    public async void Receive(SignedOutByServerMessage message)
    {
        // Acts only once the stored tokens are gone. While tokens are still stored, a server
        // sign-out notice is ignored here.
        if (_sessionStore.Load().Tokens is null)
            await LogoutAsync(LogoutReason.SignedOutByServer);
    }

    public void Receive(ConnectionStatusChangedMessage message)
    {
        // Must be set before the check below. Then a state that arrives during AutoLoginUserAsync
        // is seen either by this handler or by that method's check.
        _isServiceStateIn = true;

        // Only one caller can get 1 back from the Exchange, so the leftover tunnel is ended at
        // most once per launch.
        if (AuthenticationStatus == AuthenticationStatus.LoggedOut &&
            Interlocked.Exchange(ref _cutShortSignOut, 0) == 1)
        {
            _ = FinishCutShortSignOutAsync(message.ConnectionStatus != ConnectionStatus.Disconnected);
        }
    }

    public bool HasAuthenticatedSessionData() => _sessionStore.Load().Tokens is not null;

    public Task AutoLoginUserAsync()
    {
        // TryLoad false means the file exists but cannot be read. The session is then Empty, so
        // that case also leaves the user signed out.
        var hasSession = _sessionStore.TryLoad(out var session);
        var tokens = session.Tokens;

        if (tokens is null)
        {
            Reporting.Identify(deviceId: session.DeviceId?.ToString());
            SetAuthenticationStatus(AuthenticationStatus.LoggedOut);

            if (hasSession && session.SigningOut)
            {
                _logger.Info<UserLog>("The last sign-out on this profile was cut short: its tunnel " +
                    "is ended once the service's state is in.");
                // The flag is raised before the state is checked. If a state arrives between these
                // steps, the Exchange on either path still finishes the sign-out exactly once.
                Volatile.Write(ref _cutShortSignOut, 1);

                // If the manager already reports a live tunnel, there is no need to wait for the
                // service's state.
                if (_isServiceStateIn || !_connectionManager.IsDisconnected)
                {
                    if (Interlocked.Exchange(ref _cutShortSignOut, 0) == 1)
                        _ = FinishCutShortSignOutAsync(!_connectionManager.IsDisconnected);
                }
            }

            return Task.CompletedTask;
        }

        _logger.Info<UserLog>("Signed in with the session stored on this device.");
        CompleteLogin(tokens, isAutoLogin: true);
        return Task.CompletedTask;
    }

    public async Task SignInAsync(SessionTokens tokens)
    {
        // The cut-short flag belongs to the previous session: left set, a late state of that
        // sign-out would finish this session from beneath it.
        Volatile.Write(ref _cutShortSignOut, 0);

        // LoggingIn is set before the old tunnel is ended, so that tunnel's disconnect
        // arrives while a sign-in is in progress.
        SetAuthenticationStatus(AuthenticationStatus.LoggingIn);

        if (!_connectionManager.IsDisconnected)
        {
            try
            {
                await EndTunnelAsync("Signing in beside a tunnel of another session: it is ended first.")
                    .WaitAsync(DisconnectBound, _time);
            }
            catch (TimeoutException)
            {
                _logger.Warn<UserLog>(
                    $"The other session's tunnel did not end within {DisconnectBound.TotalSeconds} s; signing in anyway.");
            }
        }

        // Saving replaces the whole envelope, so any pending email sign-in and any SigningOut mark
        // are dropped.
        _sessionStore.Save(new StoredSession(tokens, tokens.DeviceId));
        _logger.Info<UserLog>("Signed in.");
        CompleteLogin(tokens, isAutoLogin: false);
    }

    public async Task LogoutAsync(LogoutReason reason)
    {
        AuthenticationStatus previous;
        lock (_status)
        {
            // A repeat sign-out, or one that runs while another is in progress, returns here
            // without doing anything.
            if (AuthenticationStatus is AuthenticationStatus.LoggedOut or AuthenticationStatus.LoggingOut)
                return;
            previous = AuthenticationStatus;
            AuthenticationStatus = AuthenticationStatus.LoggingOut;
        }

        // The stored tokens, kept to spend once the tunnel is down — the session itself is
        // forgotten below ("Load" returns nothing after "Save" with no tokens).
        var hasSession = _sessionStore.TryLoad(out var stored);

        try
        {
            // A manual sign-out refuses to go ahead on an unreadable session, because that session
            // may still hold a refresh token that needs revoking. A server-initiated sign-out goes
            // ahead anyway.
            if (!hasSession && reason == LogoutReason.UserAction)
                throw new SessionUnreadableException();

            // Tokens are dropped from disk before anything is torn down. If the process dies after
            // this point, the next launch starts signed out and finishes the tunnel teardown.
            if (hasSession && stored.Tokens is not null)
                _sessionStore.Save(stored with { Tokens = null, SigningOut = true });
        }
        catch (Exception exception)
        {
            // The stored session could not be forgotten — an OS/storage refusal, or a session
            // that could not be read. Nothing else of that session is torn down; the status it
            // had before this sign-out is restored.
            _logger.Error<UserLog>($"Signing out ({reason}): the stored session could not be " +
                "forgotten; still signed in.", exception);
            Reporting.Report(exception, "signout", SentryLevel.Error);

            lock (_status)
                AuthenticationStatus = previous;
            return;
        }

        // Sets LoggingOut again through the setter so the status change is also sent on the bus.
        // The lock above set it silently.
        SetAuthenticationStatus(AuthenticationStatus.LoggingOut);
        _eventMessageSender.Send(new LoggingOutMessage());

        var disconnected = false;
        var step = "the disconnect";

        try
        {
            if (_connectionManager.IsDisconnected)
            {
                disconnected = true;
            }
            else
            {
                try
                {
                    // Bounded: a user must never wait on a stuck tunnel.
                    await _connectionManager.DisconnectAsync(ConnectionTrigger.Logout)
                        .WaitAsync(DisconnectBound, _time);
                    disconnected = true;
                }
                catch (TimeoutException)
                {
                    _logger.Warn<UserLog>($"The sign-out's disconnect did not end within " +
                        $"{DisconnectBound.TotalSeconds} s; signing out anyway.");
                }
            }

            // Revoke this device's stored refresh lineage. Best effort; a session already gone
            // on the server still signs out.
            step = "the server's logout";
            // Uses the tokens read before they were cleared on disk. This runs even when the
            // disconnect timed out.
            if (reason == LogoutReason.UserAction && stored.Tokens is { } tokens)
                await _api.LogoutAsync(tokens);
        }
        catch (Exception exception)
        {
            _logger.Error<UserLog>($"Signing out ({reason}) {step} failed.", exception);
            Reporting.Report(exception, "signout", SentryLevel.Error);
        }
        finally
        {
            // If the disconnect timed out or failed, the SigningOut mark stays on disk. The next
            // launch then ends the tunnel.
            if (disconnected)
                FinishSigningOut();

            Reporting.Identify(deviceId: stored.DeviceId?.ToString());
            _logger.Info<UserLog>($"Signed out ({reason}).");
            _settings.UserId = null;
            IsAutoLogin = null;
            SetAuthenticationStatus(AuthenticationStatus.LoggedOut);
            _eventMessageSender.Send(new LoggedOutMessage { Reason = reason });
        }
    }

    private void CompleteLogin(SessionTokens tokens, bool isAutoLogin)
    {
        Reporting.Identify(tokens.AccountId.ToString(), deviceId: tokens.DeviceId.ToString());
        _settings.UserId = tokens.AccountId.ToString();
        IsAutoLogin = isAutoLogin;
        SetAuthenticationStatus(AuthenticationStatus.LoggedIn);
        _eventMessageSender.Send(new LoggedInMessage { IsAutoLogin = isAutoLogin });
    }

    private async Task FinishCutShortSignOutAsync(bool tunnelUp)
    {
        // When the tunnel is already down, there is nothing to end and only the mark is cleared.
        var done = !tunnelUp;
        if (!done)
            done = await EndTunnelAsync("Ending the tunnel the cut-short sign-out left.");

        if (done)
            FinishSigningOut();
        // else: the stored sign-out mark stays, and the next launch retries
    }

    private void FinishSigningOut()
    {
        // The tunnel is known down: the stored mark of the pending sign-out is cleared.
        if (_sessionStore.TryLoad(out var session) &&
            session is { SigningOut: true, Tokens: null })
        {
            try { _sessionStore.Save(session with { SigningOut = false }); }
            catch (Exception exception)
            {
                _logger.Error<UserLog>("The finished sign-out could not be recorded.", exception);
                Reporting.Report(exception, "signout", SentryLevel.Error);
            }
        }
    }

    /// <summary>
    /// Ends the tunnel, reporting whether it is down; a refusal is recorded, not propagated.
    /// </summary>
    private async Task<bool> EndTunnelAsync(string why)
    {
        _logger.Info<UserLog>(why);
        try
        {
            await _connectionManager.DisconnectAsync(ConnectionTrigger.Logout);
            return true;
        }
        catch (Exception exception)
        {
            _logger.Error<UserLog>("The tunnel could not be ended.", exception);
            return false;
        }
    }

    private void SetAuthenticationStatus(AuthenticationStatus status)
    {
        AuthenticationStatus = status;
        _eventMessageSender.Send(new AuthenticationStatusChanged(status));
    }
}
