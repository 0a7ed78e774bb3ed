/*
 * Declares a contract with two parameterless void methods for announcing connection gained and
 * connection lost.
 */
namespace MivoRa.Client.Notifications.Contracts;

public interface IConnectionStatusNotificationSender
{
    void SendConnectedNotification();
    void SendDisconnectedNotification();
}
