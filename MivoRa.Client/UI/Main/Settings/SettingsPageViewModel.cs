using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Core.Services.Navigation;

namespace MivoRa.Client.UI.Main.Settings;

/// <summary>The settings page; its account section has its own view model.</summary>
public class SettingsPageViewModel(IMainViewNavigator parentViewNavigator, IViewModelHelper viewModelHelper)
    : PageViewModelBase<IMainViewNavigator>(parentViewNavigator, viewModelHelper)
{
    public string Title => Localizer.Get("Settings_Page_Title");
}
