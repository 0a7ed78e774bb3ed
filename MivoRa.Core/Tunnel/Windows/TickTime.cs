/*
 * Reports time as Environment.TickCount64 milliseconds, so the frequency is 1000.
 */
namespace MivoRa.Tunnel.Windows;

public sealed class TickTime : TimeProvider
{
    public override long TimestampFrequency => 1000;
    public override long GetTimestamp() => Environment.TickCount64;
}
