/*
 * A footer side widget that shows a localized settings header, navigates to the settings page when
 * invoked, and marks itself selected while that page is current.
 */
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.UI.Main.Widgets.Bases;
using MivoRa.Client.UI.Main.Widgets.Contracts;

namespace MivoRa.Client.UI.Main.Settings;

public class SettingsWidgetViewModel(
    IMainViewNavigator mainViewNavigator,
    IViewModelHelper viewModelHelper)
    : SideWidgetViewModelBase(mainViewNavigator, viewModelHelper), ISideFooterWidget
{
    public override string Header => Localizer.Get("Settings_Page_Title");
    public override int SortIndex { get; } = 1;

    public override Task<bool> InvokeAsync() => MainViewNavigator.NavigateToSettingsViewAsync();

    /// <summary>
    /// Selection is read from the navigator's current page context, not from whether this widget
    /// was invoked.
    /// </summary>
    protected override void InvalidateIsSelected() => IsSelected = MainViewNavigator.GetCurrentPageContext() is SettingsPageViewModel;
}
