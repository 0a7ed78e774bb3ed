/*
 * Hosts the settings widget button, takes its view model from the app's services, and ties
 * view-model activation and a Control-key shortcut to the control's loaded lifetime.
 */
using MivoRa.Client.Core.Bases;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.System;

namespace MivoRa.Client.UI.Main.Settings;

public sealed partial class SettingsWidgetView : UserControl, IContextAware
{
    private const int COMMA_KEY = 188;

    public SettingsWidgetViewModel ViewModel { get; }

    public SettingsWidgetView()
    {
        ViewModel = App.GetService<SettingsWidgetViewModel>();
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Hands the view model out as this control's context object.
    /// </summary>
    public object GetContext() => ViewModel;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ViewModel.Activate();
        // A new accelerator is added on every load, and the Clear in OnUnloaded removes it so a
        // later reload does not stack a second one.
        SettingsButton.KeyboardAccelerators.Add(new KeyboardAccelerator
        {
            Modifiers = VirtualKeyModifiers.Control,
            Key = (VirtualKey)COMMA_KEY
        });
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ViewModel.Deactivate();
        SettingsButton.KeyboardAccelerators.Clear();
    }
}
