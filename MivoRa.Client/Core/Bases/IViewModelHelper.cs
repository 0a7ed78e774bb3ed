using MivoRa.Client.Common.Dispatching;
using MivoRa.Client.Localization.Contracts;

namespace MivoRa.Client.Core.Bases;

/// <summary>What every view model needs from the app: its strings and the UI thread.</summary>
public interface IViewModelHelper
{
    ILocalizationProvider Localizer { get; }

    IUIThreadDispatcher UIThreadDispatcher { get; }
}

public class ViewModelHelper(ILocalizationProvider localizer, IUIThreadDispatcher uiThreadDispatcher) : IViewModelHelper
{
    public ILocalizationProvider Localizer { get; } = localizer;

    public IUIThreadDispatcher UIThreadDispatcher { get; } = uiThreadDispatcher;
}
