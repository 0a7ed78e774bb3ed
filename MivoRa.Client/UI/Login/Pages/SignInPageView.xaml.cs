/*
 * A WinUI sign-in page that gets its view model from the app's service container and exposes it as
 * its context. It activates the view model while loaded and deactivates it on unload. On load it
 * focuses the email box, and pressing Enter there runs the send-code button's command.
 */
#nullable enable
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;

namespace MivoRa.Client.UI.Login.Pages
{
    
    /// <summary>
    /// SignInPageView.
    /// </summary>
    public sealed partial class SignInPageView : global::Microsoft.UI.Xaml.Controls.Page, global::MivoRa.Client.Core.Bases.IContextAware
    {
        /// <summary>
        /// Gets the <see cref="SignInPageViewModel" />.
        /// </summary>
        public SignInPageViewModel ViewModel
        {
            get;
        }

        public SignInPageView()
        {
            ViewModel = App.GetService<SignInPageViewModel>();
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <inheritdoc />
        public object? GetContext() => ViewModel;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Activate();
            this.EmailTextBox.Focus(Microsoft.UI.Xaml.FocusState.Programmatic);
            // Selecting all text means typing right away replaces any email already in the box.
            this.EmailTextBox.SelectAll();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Deactivate();
        }

        private void OnEmailTextBoxKeyDown(object sender, KeyRoutedEventArgs e)
        {
            // Checking CanExecute first makes Enter do nothing whenever the button's command is
            // unavailable, matching the button's own enabled state.
            if (e.Key == Windows.System.VirtualKey.Enter && SendCodeButton.Command.CanExecute(null))
            {
                e.Handled = true;
                SendCodeButton.Command.Execute(null);
            }
        }
    }
}
