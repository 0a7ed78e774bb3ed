using CommunityToolkit.Mvvm.Input;
using MivoRa.Client.Common.Messages;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;

namespace MivoRa.Client.UI.Main.Components;

/// <summary>The account menu: sign out, exit the app.</summary>
public partial class TitleBarMenuViewModel(
    IUserAuthenticator userAuthenticator,
    IEventMessageSender eventMessageSender,
    IViewModelHelper viewModelHelper)
    : ViewModelBase(viewModelHelper)
{
    [RelayCommand]
    private Task SignoutAsync() => userAuthenticator.LogoutAsync(LogoutReason.UserAction);

    /// <summary>The pages are told first, so they stop their flows and timers before the app ends.</summary>
    [RelayCommand]
    private void ExitApplication()
    {
        eventMessageSender.Send(new ApplicationStoppedMessage());
        Microsoft.UI.Xaml.Application.Current.Exit();
    }
}
