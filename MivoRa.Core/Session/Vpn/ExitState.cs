/*
 * Four exit states; Unknown has value zero, so it is the default.
 */
namespace MivoRa.Session.Vpn;

public enum ExitState
{
    Unknown,
    Available,
    Degraded,
    Unavailable,
}
