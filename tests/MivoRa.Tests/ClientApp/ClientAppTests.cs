using Autofac;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.EventMessaging.Installers;
using MivoRa.Client.Installers;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Client.Localization.Extensions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Client.Logic.Connection.Contracts.Messages;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Services.Activation;
using MivoRa.Client.Settings.Installers;
using MivoRa.Client.UI.Dialogs.Tray.Pages;
using MivoRa.Client.UI.Main.Home.Status;
using MivoRa.Client.UI.Main.Settings;
using MivoRa.Configurations.Installers;

namespace MivoRa.Tests.ClientApp;

/// <summary>The client's view models, resolved from the client's container as the app builds it.</summary>
public class ClientAppTests
{
    private static IContainer Client(Action<ContainerBuilder>? register = null)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<EventMessagingModule>();
        builder.RegisterModule<ConfigurationsModule>();
        builder.RegisterModule<SettingsModule>();
        builder.RegisterModule<ViewsModule>();
        register?.Invoke(builder);
        return builder.Build();
    }

    [Fact]
    public async Task SettingsWidgetOpensTheSettingsPageAndShowsItSelected()
    {
        using var client = Client();
        var widget = client.Resolve<SettingsWidgetViewModel>();
        widget.Activate();
        Assert.False(widget.IsSelected);
        Assert.Equal("Settings", widget.Header);

        await widget.InvokeCommand.ExecuteAsync(null);

        Assert.IsType<SettingsPageViewModel>(client.Resolve<IMainViewNavigator>().GetCurrentPageContext());
        Assert.True(widget.IsSelected);
    }

    [Fact]
    public void StatusHeaderFollowsTheConnectionManager()
    {
        var manager = new Manager();
        using var client = Client(b => b.RegisterInstance(manager).As<IConnectionManager>());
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
    public void TrayLoginButtonActivatesTheMainWindow()
    {
        using var client = Client();
        var activations = 0;
        client.Resolve<MainWindowActivator>().ActivationRequested += (_, _) => activations++;

        client.Resolve<TrayLoginPageViewModel>().ShowApplicationCommand.Execute(null);

        Assert.Equal(1, activations);
    }

    [Fact]
    public void LocalizationFormatsPluralsAndCountries()
    {
        using var client = Client();
        var strings = client.Resolve<ILocalizationProvider>();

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
