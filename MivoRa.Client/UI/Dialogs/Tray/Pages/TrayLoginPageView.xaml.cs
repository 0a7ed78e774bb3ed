/*
 * Tray login page code-behind that resolves its view model from app services and activates or
 * deactivates it as the page loads and unloads.
 */
namespace MivoRa.Client.UI.Dialogs.Tray.Pages;

public sealed partial class TrayLoginPageView : MivoRa.Client.Core.Bases.IContextAware
{
    public TrayLoginPageViewModel ViewModel { get; }

    public TrayLoginPageView()
    {
        // Set before InitializeComponent so the XAML can bind to it.
        ViewModel = App.GetService<TrayLoginPageViewModel>();
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public object GetContext() => ViewModel;

    private void OnLoaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e) => ViewModel.Activate();

    private void OnUnloaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e) => ViewModel.Deactivate();
}
