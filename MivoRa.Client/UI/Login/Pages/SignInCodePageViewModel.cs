/*
 * Drives the sign-in step where the user types a code sent to their email address. Page text and
 * command availability are derived from the shared flow state and refreshed whenever that state
 * changes. A one-second UI-thread timer, started on activation and stopped on deactivation or app
 * stop, keeps the resend countdown label and resend command current. Entering exactly the required
 * number of digits submits the code automatically, with no button press.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MivoRa.Client.Common.Dispatching;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.UI.Login.Bases;

namespace MivoRa.Client.UI.Login.Pages;

public partial class SignInCodePageViewModel : LoginPageViewModelBase
{
    private readonly IDispatcherTimer _resendTimer;

    public string SentToMessage => Localizer.GetFormat("SignIn_Email_CodeSent", State.Address);

    public string CodeHint => Localizer.GetPluralFormat("SignIn_Email_CodeDigits",
        CodeLength);

    public string ResendLabel
    {
        get
        {
            // Read fresh on every get, so raising a change notification for this property is
            // enough to update the countdown.
            var seconds = EmailSignInFlow.SecondsUntilResend();

            return seconds <= 0
                ? Localizer.Get("SignIn_Email_Resend")
                : Localizer.GetPluralFormat("SignIn_Email_ResendIn",
                    seconds);
        }
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SubmitCodeCommand))]
    public partial string Code { get; set; } = string.Empty;

    /// <summary>
    /// Falls back to 0 when the state holds no challenge.
    /// </summary>
    private int CodeLength => State.Challenge?.CodeLength ?? 0;

    public SignInCodePageViewModel(IEmailSignInFlow emailSignInFlow, IUIThreadDispatcher uiThreadDispatcher,
        ILoginViewNavigator parentViewNavigator, IViewModelHelper viewModelHelper)
        : base(emailSignInFlow, parentViewNavigator, viewModelHelper)
    {
        _resendTimer = uiThreadDispatcher.GetTimer(TimeSpan.FromSeconds(1));
        _resendTimer.Tick += OnResendTimerTick;
    }

    [RelayCommand(CanExecute = nameof(CanSubmitCode))]
    private Task SubmitCodeAsync()
    {
        return EmailSignInFlow.SubmitCodeAsync(Code);
    }

    private bool CanSubmitCode()
    {
        // Only digit characters are counted, so with a length of 6, "123 456" qualifies while
        // "1234567" does not.
        return !State.IsBusy
               && Code.Count(char.IsDigit) == CodeLength;
    }

    [RelayCommand(CanExecute = nameof(CanResend))]
    private async Task ResendAsync()
    {
        Code = string.Empty;

        await EmailSignInFlow.ResendAsync();

        // Re-reads the countdown right after the resend so the label and command reflect the
        // restarted wait.
        InvalidateResend();
    }

    private bool CanResend()
    {
        return !State.IsBusy && EmailSignInFlow.SecondsUntilResend() <= 0;
    }

    [RelayCommand(CanExecute = nameof(IsFormEnabled))]
    private void UseOtherAddress()
    {
        EmailSignInFlow.UseOtherAddress();
    }

    protected override void OnStateChanged()
    {
        base.OnStateChanged();

        SubmitCodeCommand.NotifyCanExecuteChanged();
        UseOtherAddressCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(SentToMessage));
        OnPropertyChanged(nameof(CodeHint));
        InvalidateResend();

        // Clears a rejected code only once the flow is idle, leaving the field empty for a retry.
        if (State.HasError && !State.IsBusy)
        {
            Code = string.Empty;
        }
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        Code = string.Empty;

        // Refreshed before the timer starts so the label is correct immediately rather than a
        // second later.
        InvalidateResend();
        _resendTimer.Start();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        _resendTimer.Stop();
    }

    protected override void OnAppStopped()
    {
        base.OnAppStopped();
        _resendTimer.Stop();
    }

    protected override void OnLanguageChanged()
    {
        base.OnLanguageChanged();
        OnPropertyChanged(nameof(SentToMessage));
        OnPropertyChanged(nameof(CodeHint));
        OnPropertyChanged(nameof(ResendLabel));
    }

    private void OnResendTimerTick(object? sender, object? e)
    {
        InvalidateResend();
    }

    private void InvalidateResend()
    {
        OnPropertyChanged(nameof(ResendLabel));
        ResendCommand.NotifyCanExecuteChanged();
    }

    partial void OnCodeChanged(string value)
    {
        // Runs on every edit, including programmatic clears, so any change that meets the submit
        // rule sends the code at once.
        if (CanSubmitCode())
        {
            SubmitCodeCommand.Execute(null);
        }
    }
}
