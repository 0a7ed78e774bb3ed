using System.Globalization;
using System.Net.Http.Json;
using Autofac;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Installers;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Client.Localization.Extensions;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.Logic.Servers.Contracts;
using MivoRa.Client.Services.Activation;
using MivoRa.Client.UI.Dialogs.Tray.Pages;
using MivoRa.Client.UI.Login.Pages;
using MivoRa.Client.UI.Main.Home.Status;
using MivoRa.Client.UI.Main.Settings;
using MivoRa.Client.UI.Main.Settings.Pages;
using MivoRa.Tests.ClientLogic;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.ClientApp;

/// The client's view models, resolved from the client's container with the app's own registrations,
/// against the API stand-in.
public class ClientAppTests
{
    private static IContainer Views(StandInWorld world, Action<ContainerBuilder>? register = null) =>
        world.Client(register: b =>
        {
            b.RegisterModule<ViewsModule>();
            register?.Invoke(b);
        });

    /// Signed in, and what signing in sets off (the account, the catalog) has landed before the world
    /// and its HTTP clients go.
    private static Task SignedIn(IContainer client) => Until(() => client.Resolve<IUserAuthenticator>().IsLoggedIn
        && client.Resolve<IAccountService>().Current is not null && client.Resolve<IServersLoader>().HasAnyCountries());

    [Fact]
    public async Task EmailSignInThroughTheSignInPages()
    {
        await using var world = await StartAsync();
        world.State.ResendAfter = TimeSpan.FromSeconds(3);
        var client = Views(world);
        var page = client.Resolve<SignInPageViewModel>();
        Assert.False(page.SendCodeCommand.CanExecute(null));
        page.Email = "amy@example.com";
        await page.SendCodeCommand.ExecuteAsync(null);

        var code = client.Resolve<SignInCodePageViewModel>();
        code.Activate();
        Assert.Equal("We sent a code to amy@example.com.", code.SentToMessage);
        Assert.Equal("Enter the 6-digit code", code.CodeHint);
        Assert.Matches("^Send a new code in [1-9] seconds?$", code.ResendLabel);
        Assert.False(code.ResendCommand.CanExecute(null));
        // The label counts down on the page's timer until a new code may be asked for.
        List<string> labels = [];
        code.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(code.ResendLabel)) lock (labels) labels.Add(code.ResendLabel); };
        await Until(() => code.ResendLabel == "Send a new code" && code.ResendCommand.CanExecute(null));
        lock (labels) Assert.Contains(labels, l => l.StartsWith("Send a new code in "));

        // A wrong code typed to its full length is sent, and its error shown; the right one signs in.
        string right = world.Code("amy@example.com");
        code.Code = right == "000000" ? "111111" : "000000";
        // The page clears the wrong code once it hears the attempt ended, just after the flow's state.
        await Until(() => code.HasError && !code.IsBusy && code.Code == "");
        Assert.Equal("That code is not right. Check it and try again.", code.ErrorMessage);
        code.Code = right;
        await SignedIn(client);
        code.Deactivate();
    }

    [Fact]
    public async Task LinkSignInThroughTheSignInPage()
    {
        await using var world = await StartAsync();
        var client = Views(world);
        var flow = client.Resolve<ILinkSignInFlow>();
        var page = client.Resolve<SignInPageViewModel>();
        using var phone = world.Http();

        page.Activate();
        await Until(() => page.IsLinkOffered && page.HasLinkCode);
        string first = flow.State.UserCode!;
        Assert.Equal($"{first[..4]} {first[4..]}", page.LinkCode);
        Assert.Equal("On your signed-in device, open the link page and enter this code.", page.LinkMessage);
        Assert.False(page.IsLinkDeclined);

        (await phone.PostAsJsonAsync("standin/link/decline", new { user_code = first })).EnsureSuccessStatusCode();
        await Until(() => page.IsLinkDeclined);
        Assert.True(page.IsLinkOffered);
        // The declined code stays on display beside the decline line.
        Assert.True(page.HasLinkCode);
        Assert.Equal($"{first[..4]} {first[4..]}", page.LinkCode);
        Assert.Equal("The sign-in was declined on the other device.", page.LinkMessage);

        page.ShowNewLinkCodeCommand.Execute(null);
        await Until(() => !page.IsLinkDeclined && page.HasLinkCode && flow.State.UserCode != first);
        (await phone.PostAsJsonAsync("standin/link/approve", new { user_code = flow.State.UserCode, email = "lin@example.com" })).EnsureSuccessStatusCode();
        await SignedIn(client);
        page.Deactivate();
    }

    [Fact]
    public async Task AccountDetailsAndSignOutFromTheMenu()
    {
        await using var world = await StartAsync();
        var client = Views(world);
        await SignInTests.SignInAsync(world, client, "bob@example.com");
        var account = world.State.Accounts["bob@example.com"];
        var details = client.Resolve<UserDetailsComponentViewModel>();

        details.Activate();
        Assert.Equal(("bob@example.com", "monthly", true), (details.Email, details.AccessLabel, details.HasAccess));
        Assert.Equal("Access until " + account.AccessUntil!.Value.ToLocalTime().ToString("D", CultureInfo.CurrentUICulture), details.AccessUntil);

        // Shown again, the page fetches the account anew.
        account.HasAccess = false;
        details.Deactivate();
        details.Activate();
        await Until(() => details.IsNoAccess);
        Assert.Equal(("No access", false), (details.AccessLabel, details.HasAccessUntil));

        await details.Menu.SignoutCommand.ExecuteAsync(null);
        Assert.False(client.Resolve<IUserAuthenticator>().IsLoggedIn);
        await Until(() => details.Email == "" && details.AccessLabel == "");
    }

    [Fact]
    public async Task SettingsWidgetOpensTheSettingsPageAndShowsItSelected()
    {
        await using var world = await StartAsync();
        var client = Views(world);
        var widget = client.Resolve<SettingsWidgetViewModel>();
        widget.Activate();
        Assert.False(widget.IsSelected);
        Assert.Equal("Settings", widget.Header);

        await widget.InvokeCommand.ExecuteAsync(null);

        Assert.IsType<SettingsPageViewModel>(client.Resolve<IMainViewNavigator>().GetCurrentPageContext());
        Assert.True(widget.IsSelected);
    }

    [Fact]
    public async Task StatusHeaderFollowsTheConnectionManager()
    {
        await using var world = await StartAsync();
        var manager = new Manager();
        var client = Views(world, b => b.RegisterInstance(manager).As<IConnectionManager>());
        var header = client.Resolve<ConnectionStatusHeaderViewModel>();
        header.Activate();
        var changes = 0;
        header.PropertyChanged += (_, _) => changes++;
        var sender = client.Resolve<IEventMessageSender>();

        (string, bool, bool, bool) Say(bool connecting, bool disconnected, ConnectionStatus status)
        {
            (manager.IsConnecting, manager.IsDisconnected) = (connecting, disconnected);
            sender.Send(new ConnectionStatusChangedMessage { ConnectionStatus = status });
            return (header.ProtectionTitle, header.IsConnecting, header.IsConnected, header.IsDisconnected);
        }

        Assert.Equal(("Unprotected", false, false, true), Say(false, true, ConnectionStatus.Disconnected));
        Assert.Equal(("Connecting", true, false, false), Say(true, false, ConnectionStatus.Connecting));
        Assert.Equal(("Protected", false, true, false), Say(false, false, ConnectionStatus.Connected));
        Assert.Equal("Your connection goes through MivoRa.", header.ProtectionDescription);
        // Each message told the bindings to read again.
        Assert.Equal(3, changes);
    }

    [Fact]
    public async Task TrayLoginButtonActivatesTheMainWindow()
    {
        await using var world = await StartAsync();
        var client = Views(world);
        var activations = 0;
        client.Resolve<MainWindowActivator>().ActivationRequested += (_, _) => activations++;

        client.Resolve<TrayLoginPageViewModel>().ShowApplicationCommand.Execute(null);

        Assert.Equal(1, activations);
    }

    [Fact]
    public async Task LocalizationFormatsPluralsAndCountries()
    {
        await using var world = await StartAsync();
        var strings = Views(world).Resolve<ILocalizationProvider>();

        Assert.Equal("We sent a code to a@b.c.", strings.GetFormat("SignIn_Email_CodeSent", "a@b.c"));
        Assert.Equal("Send a new code in 1 second", strings.GetPluralFormat("SignIn_Email_ResendIn", 1));
        Assert.Equal("Send a new code in 42 seconds", strings.GetPluralFormat("SignIn_Email_ResendIn", 42));
        Assert.Equal("Send a new code in 0 seconds", strings.GetPluralFormat("SignIn_Email_ResendIn", 0));
        Assert.Equal("Germany", strings.GetCountryName("de"));
        // A key with no string shows as itself.
        Assert.Equal("No_Such_Key", strings.Get("No_Such_Key"));
    }

    private sealed class Manager : IConnectionManager
    {
        public bool IsPreparing => false;
        public bool IsConnecting { get; set; }
        public bool IsDisconnected { get; set; }
        public TunnelRoute TunnelRoute => TunnelRoute.None;
        public Task ConnectAsync(string? exitCountryCode, CancellationToken cancellationToken) => Task.CompletedTask;
        public Task DisconnectAsync(ConnectionTrigger trigger) => Task.CompletedTask;
    }
}
