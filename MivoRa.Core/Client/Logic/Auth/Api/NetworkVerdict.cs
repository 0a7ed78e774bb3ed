/*
 * None is last, so default(NetworkVerdict) is Offline, not None.
 */
namespace MivoRa.Client.Logic.Auth.Api;

public enum NetworkVerdict
{
    Offline,
    Intercepted,
    Blocked,
    CaptivePortal,
    Clock,

    /// <summary>No verdict reached.</summary>
    None,
}
