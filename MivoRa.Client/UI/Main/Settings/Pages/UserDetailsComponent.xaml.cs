/*
 * Hosts a settings page whose view model comes from the app's service container and is activated
 * while the control is loaded.
 */
namespace MivoRa.Client.UI.Main.Settings.Pages
{
    public sealed partial class UserDetailsComponent : global::Microsoft.UI.Xaml.Controls.UserControl, global::MivoRa.Client.Core.Bases.IContextAware
    {
        public global::MivoRa.Client.UI.Main.Settings.Pages.UserDetailsComponentViewModel ViewModel { get; }

        public UserDetailsComponent()
        {
            // Assigned before InitializeComponent, so markup bindings to ViewModel find it set.
            ViewModel = global::MivoRa.Client.UI.App.GetService<UserDetailsComponentViewModel>();
            this.InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        public object GetContext() => ViewModel;

        void OnLoaded(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            // Loaded can fire again after re-insertion, so Activate may run more than once.
            ViewModel.Activate();
        }

        void OnUnloaded(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            // Paired with Activate in OnLoaded.
            ViewModel.Deactivate();
        }
    }
}
