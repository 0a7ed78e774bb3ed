/*
 * Resolves a view model from the app's service container and ties its activation to the page's
 * visual lifetime, calling Activate when the page loads and Deactivate when it unloads.
 */
using Microsoft.UI.Xaml;
using CommunityToolkit.Mvvm.ComponentModel;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Localization.Contracts;
using Microsoft.UI.Xaml.Controls;
using WinUIButton = Microsoft.UI.Xaml.Controls.Button;
using MivoRa.Client.Logic.Auth.Contracts;

namespace MivoRa.Client.UI.Dialogs.Tray.Pages;

public sealed partial class TrayMainPageView : Page, IContextAware
{
    public TrayMainPageViewModel ViewModel { get; }

    public TrayMainPageView()
    {
        // Set before InitializeComponent so the view model already exists when the page's markup
        // is built.
        ViewModel = App.GetService<TrayMainPageViewModel>();

        InitializeComponent();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Returns the same view model instance for the whole life of the page.
    /// </summary>
    public object GetContext() => ViewModel;

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        ViewModel.Activate();
    }

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        ViewModel.Deactivate();
    }
}

public class TrayMainPageViewModel : PageViewModelBase<ITrayAppViewNavigator>
{
    /// <summary>
    /// Adds nothing of its own and only passes the tray navigator and helper to the base class.
    /// </summary>
    public TrayMainPageViewModel(
        ITrayAppViewNavigator parentViewNavigator,
        IViewModelHelper viewModelHelper) : base(parentViewNavigator, viewModelHelper)
    {
    }
}
