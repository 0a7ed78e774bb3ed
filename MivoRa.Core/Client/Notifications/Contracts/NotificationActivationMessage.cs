/*
 * Holds the single string argument of a notification activation.
 */
namespace MivoRa.Client.Notifications.Contracts;

public class NotificationActivationMessage
{
    /// <summary>
    /// The required modifier means every object initializer must set this value, and it cannot
    /// change afterwards.
    /// </summary>
    public required string Argument { get; init; }
}
