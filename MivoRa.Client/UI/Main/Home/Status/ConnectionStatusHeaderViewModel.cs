using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Messages;

namespace MivoRa.Client.UI.Main.Home.Status;

/// <summary>
/// The home page's title: whether the connection is protected, read from the connection manager
/// each time its status changes.
/// </summary>
public class ConnectionStatusHeaderViewModel(IConnectionManager connectionManager, IViewModelHelper viewModelHelper)
    : ActivatableViewModelBase(viewModelHelper), IEventMessageReceiver<ConnectionStatusChangedMessage>
{
    /// <summary>A connect still getting its tunnel request counts as connecting.</summary>
    public bool IsConnecting => connectionManager.IsPreparing || connectionManager.IsConnecting;

    public bool IsDisconnected => !IsConnecting && connectionManager.IsDisconnected;

    public bool IsConnected => !IsConnecting && !IsDisconnected;

    public string ProtectionTitle => Localizer.Get(IsConnecting ? "Home_Status_Connecting"
        : IsConnected ? "Home_Status_Protected" : "Home_Status_Unprotected");

    public string ProtectionDescription => Localizer.Get(IsConnecting ? "Home_Status_Connecting_Description"
        : IsConnected ? "Home_Status_Protected_Description" : "Home_Status_Unprotected_Description");

    public void Receive(ConnectionStatusChangedMessage message) => ExecuteOnUIThread(InvalidateAllProperties);

    protected override void OnActivated()
    {
        base.OnActivated();
        InvalidateAllProperties();
    }
}
