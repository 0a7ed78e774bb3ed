/*
 * Six connection phases; Disconnected has value zero, so it is the default.
 */
namespace MivoRa.Session;

public enum ConnectionPhase
{
    Disconnected,
    Connecting,
    Connected,
    Reconnecting,
    Disconnecting,
    Failed,
}
