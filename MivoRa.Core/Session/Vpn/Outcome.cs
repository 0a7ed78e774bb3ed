/*
 * Seven outcomes; Verified has value zero, so it is the default.
 */
namespace MivoRa.Session.Vpn;

public enum Outcome
{
    Verified,
    Timeout,
    Reset,
    BadMac,
    UnknownSession,
    RateLimited,
    BadRequest,
}
