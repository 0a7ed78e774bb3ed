using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Core.Services.Navigation;

namespace MivoRa.Client.UI.Main.Widgets.Bases;

/// <summary>A sidebar button that opens a page and shows as selected while that page is shown.</summary>
public abstract partial class SideWidgetViewModelBase : ActivatableViewModelBase
{
    protected readonly IMainViewNavigator MainViewNavigator;

    public abstract string Header { get; }

    public abstract int SortIndex { get; }

    public virtual bool IsAvailable => true;

    [ObservableProperty]
    public partial bool IsSelected { get; protected set; }

    public IAsyncRelayCommand InvokeCommand { get; }

    protected SideWidgetViewModelBase(IMainViewNavigator mainViewNavigator, IViewModelHelper viewModelHelper)
        : base(viewModelHelper)
    {
        MainViewNavigator = mainViewNavigator;
        InvokeCommand = new AsyncRelayCommand(InvokeAsync);
    }

    public abstract Task<bool> InvokeAsync();

    protected abstract void InvalidateIsSelected();

    protected override void OnActivated()
    {
        base.OnActivated();
        // Subscribed only while active and removed in OnDeactivated, so an inactive widget holds
        // no handler on the navigator.
        MainViewNavigator.Navigated += OnNavigated;
        // Navigations made while inactive were not observed, so selection is recomputed now.
        InvalidateIsSelected();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        MainViewNavigator.Navigated -= OnNavigated;
    }

    /// <summary>
    /// The event may come off the UI thread.
    /// </summary>
    private void OnNavigated(object? sender, EventArgs e) => ExecuteOnUIThreadIfActive(InvalidateIsSelected);
}
