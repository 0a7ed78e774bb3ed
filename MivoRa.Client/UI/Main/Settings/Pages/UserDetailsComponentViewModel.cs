/*
 * Presents the signed-in account's email, access state and access end date for the Settings page.
 * Every displayed value is computed on each read from the account service's current account, with
 * nothing cached here. Bindings are re-raised when an AccountChangedMessage arrives or the
 * language changes. Activating the page starts an account refresh without awaiting it.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using MivoRa.Client.Contracts.Services.Browsing;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.UI.Main.Components;
using MivoRa.Common.Core.Extensions;

namespace MivoRa.Client.UI.Main.Settings.Pages;

/// <summary>
/// View model backing the account details shown in the Settings "Your
/// Account" section: the signed-in email, plan / access status, and the
/// open-account action.
/// </summary>
public partial class UserDetailsComponentViewModel : ActivatableViewModelBase,
    IEventMessageReceiver<AccountChangedMessage>
{
    private readonly IAccountService _accountService;
    private readonly IUrlsBrowser _urlsBrowser;

    public TitleBarMenuViewModel Menu { get; }

    /// <summary>
    /// Read live on every access, so bound values only change on screen after
    /// InvalidateAllProperties runs.
    /// </summary>
    private AccountInfo? Account => _accountService.Current;

    public string Email => Account?.Email ?? string.Empty;

    public bool HasAccess => Account?.HasAccess ?? false;

    public bool IsNoAccess => Account is { } account && !account.HasAccess;

    /// <summary>
    /// Order matters: no account gives empty text, and lack of access wins even if a plan name is
    /// set. For example, HasAccess true with an empty Plan falls through to the generic access
    /// text.
    /// </summary>
    public string AccessLabel => Account switch
    {
        null => string.Empty,
        { HasAccess: false } => Localizer.Get("Settings_Account_NoAccess"),
        { Plan: { Length: > 0 } plan } => plan,
        _ => Localizer.Get("Settings_Account_Access")
    };

    /// <summary>
    /// The date is converted to local time and shown in long-date form for the UI culture; no
    /// account or no date gives an empty string.
    /// </summary>
    public string AccessUntil => Account?.AccessUntil is { } until
        ? Localizer.GetFormat("Settings_Account_AccessUntil",
            until.ToLocalTime().ToString("D", CultureInfo.CurrentUICulture))
        : string.Empty;

    public bool HasAccessUntil => AccessUntil.Length > 0;

    public UserDetailsComponentViewModel(
        IAccountService accountService,
        IUrlsBrowser urlsBrowser,
        TitleBarMenuViewModel menu,
        IViewModelHelper viewModelHelper)
        : base(viewModelHelper)
    {
        _accountService = accountService;
        _urlsBrowser = urlsBrowser;

        Menu = menu;
    }

    public void Receive(AccountChangedMessage message)
        => ExecuteOnUIThread(InvalidateAllProperties);

    [RelayCommand]
    private void OpenAccount() => _urlsBrowser.BrowseTo(_urlsBrowser.Account);

    protected override void OnActivated()
    {
        base.OnActivated();

        // Refresh the access info whenever Settings is shown.
        _accountService.RefreshAsync().FireAndForget();
    }

    protected override void OnLanguageChanged()
    {
        base.OnLanguageChanged();

        // Labels are localized on each read, so re-raising them is enough to show the new
        // language.
        InvalidateAllProperties();
    }
}
