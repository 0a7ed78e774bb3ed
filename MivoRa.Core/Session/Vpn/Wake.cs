/*
 * Six wake causes; NetworkChanged has value zero, so it is the default.
 */
namespace MivoRa.Session.Vpn;

public enum Wake
{
    NetworkChanged,
    Alarm,
    Timeout,
    Stall,
    Halted,
    Manifest,
}
