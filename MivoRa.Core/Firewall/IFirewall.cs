/*
 * Contract for engaging a firewall around allowed addresses and a tunnel interface, then releasing
 * it.
 */
using System.Collections.Generic;
using System.Net;

namespace MivoRa.Firewall;

public interface IFirewall
{
    void Engage(IReadOnlyCollection<IPAddress> allowed, ulong tunnelLuid, LoopbackGuard? guard = null, string? resolverApp = null);
    void Release();
}
