using CommunityToolkit.Mvvm.ComponentModel;
using MivoRa.Client.Common.Messages;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Localization.Contracts;
using MivoRa.Common.Core.Extensions;

namespace MivoRa.Client.Core.Bases.ViewModels;

public abstract class ViewModelBase : ObservableObject, IEventMessageReceiver<ApplicationStoppedMessage>
{
    protected readonly IViewModelHelper ViewModelHelper;

    /// <summary>The views bind their fixed texts through it, so a language change re-raises it.</summary>
    public ILocalizationProvider Localizer => ViewModelHelper.Localizer;

    public bool IsAppStopped { get; private set; }

    protected ViewModelBase(IViewModelHelper viewModelHelper)
    {
        ViewModelHelper = viewModelHelper;
    }

    public void Receive(ApplicationStoppedMessage message) => ExecuteOnUIThread(() =>
    {
        IsAppStopped = true;
        OnAppStopped();
    });

    protected void ExecuteOnUIThread(Action action) => ViewModelHelper.UIThreadDispatcher.TryEnqueue(action);

    /// <summary>An empty property name tells the bindings that every property changed.</summary>
    protected void InvalidateAllProperties() => OnPropertyChanged(string.Empty);

    /// <summary>
    /// The language is read from the settings at start; nothing switches it while the app runs,
    /// so this is called by no one yet.
    /// </summary>
    protected virtual void OnLanguageChanged() => OnPropertyChanged(nameof(Localizer));

    protected virtual void OnAppStopped()
    {
    }
}

/// <summary>A view model that lives while its view is shown: the view activates it on load and deactivates it on unload.</summary>
public abstract class ActivatableViewModelBase(IViewModelHelper viewModelHelper) : ViewModelBase(viewModelHelper)
{
    public bool IsActive { get; private set; }

    public void Activate()
    {
        if (IsActive)
        {
            return;
        }

        IsActive = true;
        OnActivated();
    }

    public void Deactivate()
    {
        if (!IsActive)
        {
            return;
        }

        IsActive = false;
        OnDeactivated();
    }

    protected virtual void OnActivated()
    {
    }

    protected virtual void OnDeactivated()
    {
    }

    /// <summary>Runs on the UI thread, and only if the view is still shown by then.</summary>
    protected void ExecuteOnUIThreadIfActive(Action action) => ExecuteOnUIThread(() =>
    {
        if (IsActive)
        {
            action();
        }
    });

    protected void ExecuteOnUIThreadIfActive(Func<Task> action) => ExecuteOnUIThreadIfActive(() => action().FireAndForget());
}

/// <summary>A page, with the navigator of the frame that shows it.</summary>
public abstract class PageViewModelBase<TNavigator>(TNavigator parentViewNavigator, IViewModelHelper viewModelHelper)
    : ActivatableViewModelBase(viewModelHelper)
{
    protected readonly TNavigator ParentViewNavigator = parentViewNavigator;
}
