/*
 * Four hold check results; Resumed has value zero, so it is the default.
 */
namespace MivoRa.Session.Vpn;

public enum HoldCheck
{
    Resumed,
    Moved,
    Held,
    Lost,
}
