using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.UI.Main.Settings;

namespace MivoRa.Client.Services.Navigation;

/// <summary>
/// Keeps which page the home shell shows, as its view model; the shell's frame shows the view of
/// that page when told it navigated.
/// </summary>
public class MainViewNavigator(Func<SettingsPageViewModel> settingsPage) : IMainViewNavigator
{
    private object? _current;

    public event EventHandler? Navigated;

    public object? GetCurrentPageContext() => _current;

    public Task<bool> NavigateToSettingsViewAsync()
    {
        _current = settingsPage();
        Navigated?.Invoke(this, EventArgs.Empty);
        return Task.FromResult(true);
    }
}

/// <summary>The main window switches its login pages itself, following the email sign-in state.</summary>
public class LoginViewNavigator : ILoginViewNavigator;

/// <summary>The tray window switches its pages itself, following the sign-in status.</summary>
public class TrayAppViewNavigator : ITrayAppViewNavigator;
