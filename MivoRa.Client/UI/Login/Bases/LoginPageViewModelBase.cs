/*
 * Base for login page view models that turns an email sign-in flow's state into bindable
 * properties. The flow's StateChanged event is sent through ExecuteOnUIThread to OnStateChanged,
 * which raises change notifications for the busy, error and message properties; subclasses
 * override it to add their own. ErrorMessage is worked out on every read, so a language change
 * only has to re-notify it.
 */
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Logic.Auth.Contracts;

namespace MivoRa.Client.UI.Login.Bases;

public abstract class LoginPageViewModelBase : PageViewModelBase<ILoginViewNavigator>
{
    protected readonly IEmailSignInFlow EmailSignInFlow;
    protected Logic.Auth.Contracts.Models.EmailSignInState State => EmailSignInFlow.State;

    public bool IsBusy => State.IsBusy;
    public bool IsFormEnabled => !State.IsBusy;
    public bool HasError => State.HasError;

    /// <summary>Resolves the error key to the current-culture text, or falls back to the generic static text.</summary>
    public string ErrorMessage
    {
        get
        {
            var key = State.ErrorKey;
            // A non-null ErrorKey wins and is localized; otherwise the raw ErrorText is used, and
            // with neither set the message is an empty string.
            return key is not null ? Localizer.Get(key) : State.ErrorText ?? string.Empty;
        }
    }

    protected LoginPageViewModelBase(
        IEmailSignInFlow emailSignInFlow,
        ILoginViewNavigator parentViewNavigator,
        IViewModelHelper viewModelHelper)
        : base(parentViewNavigator, viewModelHelper)
    {
        EmailSignInFlow = emailSignInFlow;
        // The handler is routed through ExecuteOnUIThread so the property notifications reach
        // bindings on the UI thread.
        EmailSignInFlow.StateChanged += (_, _) => ExecuteOnUIThread(OnStateChanged);
    }

    protected virtual void OnStateChanged()
    {
        OnPropertyChanged(nameof(IsBusy));
        OnPropertyChanged(nameof(IsFormEnabled));
        OnPropertyChanged(nameof(HasError));
        OnPropertyChanged(nameof(ErrorMessage));
    }

    protected override void OnLanguageChanged()
    {
        // the key/text is resolved through the Localizer at read-time
        base.OnLanguageChanged();
        OnPropertyChanged(nameof(ErrorMessage));
    }
}
