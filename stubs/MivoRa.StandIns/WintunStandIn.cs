// Stands in for wintun.dll under the real WintunAdapter: it keeps the one adapter it is told to
// create (a LUID it hands out), listed on the IP Helper stand-in, until it is closed.
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class WintunStandIn(IpHelperStandIn ip) : IWintun
{
    private static long luids;
    private Guid id;

    public Task<ulong> Create(string name, Guid id)
    {
        lock (ip.Adapters) ip.Adapters.Add(this.id = id);
        return Task.FromResult((ulong)Interlocked.Increment(ref luids) << 24);
    }

    public void Close()
    {
        lock (ip.Adapters) ip.Adapters.Remove(id);
    }
}
