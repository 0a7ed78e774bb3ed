/*
 * Drives the sign-in page, which has two ways in: an email form that submits the address through
 * the inherited email flow, and a link sign-in flow whose code, message and QR image are shown
 * next to it. The link flow is subscribed to and started on activation, then unsubscribed and
 * stopped on deactivation or app stop. Each link state change re-notifies all link properties. The
 * QR image is rebuilt only when the flow's URL changes, and the rebuilt image is dropped if the
 * page became inactive while it was being generated.
 */
using System.Runtime.InteropServices.WindowsRuntime;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Windows.Storage.Streams;

using MivoRa.Client.Contracts.Services.Browsing;
using MivoRa.Client.UI.Login.Bases;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Services.Navigation;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Common.Core.Extensions;

using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;

using QRCoder;

namespace MivoRa.Client.UI.Login.Pages;

public partial class SignInPageViewModel : LoginPageViewModelBase
{
    private readonly IUrlsBrowser _urlsBrowser;
    private readonly ILinkSignInFlow _linkSignInFlow;

    public string TermsUrl => _urlsBrowser.TermsOfUse;
    public string PrivacyPolicyUrl => _urlsBrowser.PrivacyPolicy;

    private LinkSignInState Link => _linkSignInFlow.State;
    /// <summary>
    /// True for the AwaitingApproval, Declined and Failed steps; any other step hides the link
    /// offer.
    /// </summary>
    public bool IsLinkOffered => Link.Step is LinkSignInStep.AwaitingApproval or LinkSignInStep.Declined or LinkSignInStep.Failed;
    public bool HasLinkCode => Link.UserCode != null;
    public string LinkCode => Link.DisplayCode;
    public bool IsLinkDeclined => Link.Step == LinkSignInStep.Declined;
    /// <summary>
    /// Declined prefers the flow's raw ErrorText over the localized default, Failed localizes
    /// ErrorKey or falls back to the offline text, and every other step shows the instructions. The
    /// value is built on each read, so OnLanguageChanged re-notifies it.
    /// </summary>
    public string LinkMessage => Link.Step switch
    {
        LinkSignInStep.Declined => Link.ErrorText ?? Localizer.Get(nameof(Strings.Resources.SignIn_Link_Declined)),
        LinkSignInStep.Failed => Localizer.Get(Link.ErrorKey ?? nameof(Strings.Resources.SignIn_Link_Offline)),
        _ => Localizer.Get(nameof(Strings.Resources.SignIn_Link_Instructions)),
    };

    /// <summary>
    /// Each change to Email re-evaluates whether SendCodeCommand can run.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SendCodeCommand))]
    public partial string Email { get; set; } = string.Empty;

    [ObservableProperty]
    public partial ImageSource? LinkQrCode { get; set; }
    /// <summary>
    /// URL that the current LinkQrCode was built from, compared in OnLinkStateChanged so an
    /// unchanged URL does not regenerate the image.
    /// </summary>
    private string? _qrUrl;

    public SignInPageViewModel(
        IUrlsBrowser urlsBrowser,
        IEmailSignInFlow emailSignInFlow,
        ILinkSignInFlow linkSignInFlow,
        ILoginViewNavigator parentViewNavigator,
        IViewModelHelper viewModelHelper)
        : base(emailSignInFlow, parentViewNavigator, viewModelHelper)
    {
        _urlsBrowser = urlsBrowser;
        _linkSignInFlow = linkSignInFlow;
    }

    [RelayCommand]
    private void ShowNewLinkCode() => _linkSignInFlow.RunAsync().FireAndForget();

    [RelayCommand(CanExecute = nameof(CanSendCode))]
    private Task SendCodeAsync() => EmailSignInFlow.SubmitAddressAsync(Email);

    /// <summary>
    /// False while the flow is busy or the address is blank; for example "  " gives false.
    /// </summary>
    private bool CanSendCode()
    {
        return !State.IsBusy && !string.IsNullOrWhiteSpace(Email);
    }

    [RelayCommand]
    private void OpenTerms() => _urlsBrowser.BrowseTo(TermsUrl);

    [RelayCommand]
    private void OpenPrivacyPolicy() => _urlsBrowser.BrowseTo(PrivacyPolicyUrl);


    protected override void OnStateChanged()
    {
        base.OnStateChanged();

        // Busy state feeds CanSendCode, so the command's availability is refreshed on every email
        // flow state change.
        SendCodeCommand.NotifyCanExecuteChanged();
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        // Prefills the form only with a non-empty address the flow already holds, so an empty
        // state never clears what is in Email.
        if (State.Address.Length > 0)
        {
            Email = State.Address;
        }

        // Subscribing before RunAsync lets the page see the flow's first state changes.
        _linkSignInFlow.StateChanged += OnLinkFlowStateChanged;
        _linkSignInFlow.RunAsync().FireAndForget();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        StopLink();
    }

    protected override void OnAppStopped()
    {
        base.OnAppStopped();
        StopLink();
    }

    private void StopLink()
    {
        // Unsubscribing before Stop means any state change that Stop raises is not handled by this
        // page.
        _linkSignInFlow.StateChanged -= OnLinkFlowStateChanged;
        _linkSignInFlow.Stop();
    }

    private void OnLinkFlowStateChanged(object? sender, EventArgs e)
    {
        // Link updates are applied only while the page is active.
        ExecuteOnUIThreadIfActive(OnLinkStateChanged);
    }

    protected override void OnLanguageChanged()
    {
        base.OnLanguageChanged();
        OnPropertyChanged(nameof(LinkMessage));
    }

    private async Task OnLinkStateChanged()
    {
        OnPropertyChanged(nameof(IsLinkOffered));
        OnPropertyChanged(nameof(HasLinkCode));
        OnPropertyChanged(nameof(LinkCode));
        OnPropertyChanged(nameof(IsLinkDeclined));
        OnPropertyChanged(nameof(LinkMessage));

        var url = Link.Url;
        // A null URL, or the same URL as before, keeps the existing image.
        if (url != null && url != _qrUrl)
        {
            var qr = await QrAsync(url);

            // Guard if navigated away while generating
            if (!IsActive || IsAppStopped)
            {
                return;
            }

            // _qrUrl is recorded only when the image is actually assigned, so an abandoned
            // generation leaves that URL eligible to be built again.
            _qrUrl = url;
            LinkQrCode = qr;
        }
    }

    private static async Task<ImageSource?> QrAsync(string url)
    {
        // A WinUI bitmap can only be made on Windows; elsewhere (the tests) the page has no image.
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        var bitmap = new BitmapImage();
        // PNG bytes for the QR code with error correction level M and 8 pixels per module.
        var png = PngByteQRCodeHelper.GetQRCode(url, QRCodeGenerator.ECCLevel.M, 8);

        using var stream = new InMemoryRandomAccessStream();
        await stream.WriteAsync(png.AsBuffer());
        // Writing leaves the position at the end, so the stream is rewound before the bitmap reads
        // it.
        stream.Seek(0);

        await bitmap.SetSourceAsync(stream);
        return bitmap;
    }


}
