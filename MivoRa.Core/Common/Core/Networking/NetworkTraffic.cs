namespace MivoRa.Common.Core.Networking;

/// <summary>Bytes through the tunnel since it came up.</summary>
public readonly record struct NetworkTraffic(ulong BytesReceived, ulong BytesSent)
{
    public static NetworkTraffic Zero => default;
}
