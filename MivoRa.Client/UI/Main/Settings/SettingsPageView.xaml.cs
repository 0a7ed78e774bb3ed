using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using MivoRa.Client.Core.Bases;

namespace MivoRa.Client.UI.Main.Settings;

public sealed partial class SettingsPageView : Page, IContextAware
{
    public SettingsPageViewModel ViewModel { get; }

    public SettingsPageView()
    {
        // Set before InitializeComponent: the x:Bind paths read it.
        ViewModel = App.GetService<SettingsPageViewModel>();
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public object GetContext() => ViewModel;

    /// <summary>
    /// Activation follows Loaded and Unloaded, so the view model is active only while the page is
    /// shown.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e) => ViewModel.Activate();

    private void OnUnloaded(object sender, RoutedEventArgs e) => ViewModel.Deactivate();
}
