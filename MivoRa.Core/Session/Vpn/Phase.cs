/*
 * Four phases; Connect has value zero, so it is the default.
 */
namespace MivoRa.Session.Vpn;

public enum Phase
{
    Connect,
    Failover,
    Check,
    Final,
}
