using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using MivoRa.Client.Core.Bases;

namespace MivoRa.Client.UI.Main.Home.Status;

/// <summary>
/// A user control that displays the main connection status
/// of the application.
/// </summary>
public sealed partial class ConnectionStatusHeaderView : UserControl, IContextAware
{
    /// <summary>
    /// The observable property wrapper for the
    /// <see cref="UseSimplifiedVersion"/> property.
    /// </summary>
    public static readonly DependencyProperty UseSimplifiedVersionProperty = DependencyProperty.Register(nameof(UseSimplifiedVersion), typeof(bool), typeof(ConnectionStatusHeaderView), new PropertyMetadata(false));

    /// <summary>
    /// A data source that defines whether to use the
    /// simplified version of the UI or not.
    /// </summary>
    public bool UseSimplifiedVersion
    {
        get => (bool)GetValue(UseSimplifiedVersionProperty);
        // Setting this to true collapses the protection description through the inverted
        // visibility converter; the title stays visible.
        set => SetValue(UseSimplifiedVersionProperty, value);
    }

    /// <summary>
    /// Gets the view model linked to the current user control.
    /// </summary>
    public ConnectionStatusHeaderViewModel ViewModel { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionStatusHeaderView"/> class.
    /// </summary>
    public ConnectionStatusHeaderView()
    {
        // The view model is resolved before InitializeComponent because the x:Bind expressions in
        // the markup read ViewModel, which must already be set when bindings are initialized.
        ViewModel = App.GetService<ConnectionStatusHeaderViewModel>();

        this.InitializeComponent();

        // Activation follows the visual tree, so a control that is unloaded and loaded again
        // deactivates and reactivates the same view model instance.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <inheritdoc/>
    public object GetContext() => ViewModel;

    /// <inheritdoc cref="ConnectionStatusHeaderViewModel.Activate"/>
    private void OnLoaded(object sender, RoutedEventArgs e) => ViewModel.Activate();

    /// <inheritdoc cref="ConnectionStatusHeaderViewModel.Deactivate"/>
    private void OnUnloaded(object sender, RoutedEventArgs e) => ViewModel.Deactivate();
}
