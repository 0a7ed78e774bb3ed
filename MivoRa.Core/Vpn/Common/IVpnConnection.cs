/*
 * Contract for a VPN connection: connect or disconnect with a resulting state, a stream of state
 * changes, and traffic counters.
 */
using MivoRa.Common.Core.Networking;
using MivoRa.Session.Vpn;

namespace MivoRa.Vpn.Common;

public interface IVpnConnection
{
    NetworkTraffic NetworkTraffic { get; }
    Task<VpnState?> ConnectAsync(TunnelRequest request, CancellationToken cancellationToken);
    Task<VpnState?> DisconnectAsync();
    IAsyncEnumerable<VpnState> ObserveStatesAsync(CancellationToken cancellationToken);
}
