using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.UI.Dialogs.Tray.Pages;

namespace MivoRa.Client.UI.Dialogs.Tray;

/// <summary>The tray's small window: its login page signed out, its main page signed in.</summary>
public sealed partial class TrayAppWindow : Window
{
    private readonly IUserAuthenticator _authenticator = App.GetService<IUserAuthenticator>();

    public TrayAppWindow()
    {
        InitializeComponent();
        Title = "MivoRa";

        // The status may change off the UI thread.
        App.GetService<IMessenger>().Register<TrayAppWindow, AuthenticationStatusChanged>(this,
            (window, _) => window.DispatcherQueue.TryEnqueue(window.ShowPage));

        ShowPage();
    }

    private void ShowPage()
    {
        var page = _authenticator.IsLoggedIn ? typeof(TrayMainPageView) : typeof(TrayLoginPageView);
        if (TrayFrame.Content?.GetType() != page)
        {
            TrayFrame.Navigate(page);
        }
    }
}
