/*
 * View model for the tray login page, built on the shared page base with the tray navigator and
 * helper. Its one command hands off to the injected main-window activator.
 */
using CommunityToolkit.Mvvm.Input;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Core.Services.Activation;
using MivoRa.Client.Core.Services.Navigation;

namespace MivoRa.Client.UI.Dialogs.Tray.Pages;

public partial class TrayLoginPageViewModel
    : PageViewModelBase<ITrayAppViewNavigator>
{
    private readonly IMainWindowActivator _mainWindowActivator;

    public string ApplicationName { get; } = "MivoRa";

    public TrayLoginPageViewModel(
        ITrayAppViewNavigator parentViewNavigator,
        IViewModelHelper viewModelHelper,
        IMainWindowActivator mainWindowActivator
        )
        : base(
            parentViewNavigator,
            viewModelHelper
            )
    {
        _mainWindowActivator = mainWindowActivator;
    }

    /// <summary>
    /// The toolkit generates a ShowApplicationCommand property from this method, which the view can
    /// bind to.
    /// </summary>
    [RelayCommand]
    public void ShowApplication() => _mainWindowActivator.Activate();
}
