namespace MivoRa.Client.Core.Services.Navigation;

/// <summary>The main window's login frame: the sign-in page, then the code page once a code is sent.</summary>
public interface ILoginViewNavigator;

/// <summary>The tray window's frame: its login page signed out, its main page signed in.</summary>
public interface ITrayAppViewNavigator;

/// <summary>The home shell's page frame.</summary>
public interface IMainViewNavigator
{
    event EventHandler? Navigated;

    /// <summary>The view model of the page shown, or null before the first navigation.</summary>
    object? GetCurrentPageContext();

    Task<bool> NavigateToSettingsViewAsync();
}
