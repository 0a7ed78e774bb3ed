/*
 * Code-entry sign-in page that resolves its view model from the app's service container, activates
 * it on load and deactivates it on unload, focuses the code box, and lets Enter in that box run
 * the verify button's command.
 */
using MivoRa.Client.Common.UI;
using MivoRa.Client.Core.Bases;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

using Windows.System;

namespace MivoRa.Client.UI.Login.Pages;

public sealed partial class SignInCodePageView : Page, IContextAware
{
    public SignInCodePageViewModel ViewModel { get; }

    public SignInCodePageView()
    {
        ViewModel = App.GetService<SignInCodePageViewModel>();

        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public object GetContext() => ViewModel;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ViewModel.Activate();

        CodeTextBox.Focus(FocusState.Programmatic);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e) => ViewModel.Deactivate();

    private void OnCodeTextBoxKeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Enter does nothing while the command reports it can't execute; when it runs, marking the
        // key handled stops further processing of that key press.
        if (e.Key == VirtualKey.Enter && VerifyButton.Command.CanExecute(null))
        {
            e.Handled = true;
            VerifyButton.Command.Execute(null);
        }
    }
}
