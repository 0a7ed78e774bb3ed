using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.UI;
using MivoRa.Client.UI.Login.Pages;
using MivoRa.Client.UI.Main.Settings;

namespace MivoRa.Client;

/// <summary>
/// Signed out, the login frame: the sign-in page, then the code page once a code is sent. Signed
/// in, the home shell: the connection status, the sidebar, and the page the sidebar opened.
/// </summary>
public sealed partial class MainWindow : Window
{
    private readonly IUserAuthenticator _authenticator = App.GetService<IUserAuthenticator>();
    private readonly IEmailSignInFlow _emailSignIn = App.GetService<IEmailSignInFlow>();
    private readonly IMainViewNavigator _mainViewNavigator = App.GetService<IMainViewNavigator>();

    public MainWindow()
    {
        InitializeComponent();
        Title = "MivoRa";

        // Both may be raised off the UI thread.
        App.GetService<IMessenger>().Register<MainWindow, AuthenticationStatusChanged>(this,
            (window, _) => window.DispatcherQueue.TryEnqueue(window.ShowLoginOrHome));
        _emailSignIn.StateChanged += (_, _) => DispatcherQueue.TryEnqueue(ShowLoginOrHome);
        _mainViewNavigator.Navigated += (_, _) => DispatcherQueue.TryEnqueue(ShowPage);

        ShowLoginOrHome();
    }

    private void ShowLoginOrHome()
    {
        var signedIn = _authenticator.IsLoggedIn;
        HomeShell.Visibility = signedIn ? Visibility.Visible : Visibility.Collapsed;
        LoginFrame.Visibility = signedIn ? Visibility.Collapsed : Visibility.Visible;

        // A page taken out of the frame is unloaded, which deactivates its view model.
        var page = signedIn ? null : _emailSignIn.State.Challenge is null ? typeof(SignInPageView) : typeof(SignInCodePageView);
        if (page is null)
        {
            LoginFrame.Content = null;
        }
        else if (LoginFrame.Content?.GetType() != page)
        {
            LoginFrame.Navigate(page);
        }
    }

    private void ShowPage()
    {
        if (_mainViewNavigator.GetCurrentPageContext() is SettingsPageViewModel && PageFrame.Content is not SettingsPageView)
        {
            PageFrame.Navigate(typeof(SettingsPageView));
        }
    }
}
