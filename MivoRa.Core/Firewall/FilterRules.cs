using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;

namespace MivoRa.Firewall;

/// <summary>
/// What the tunnel lets through, as data: every WFP filter the firewall installs
/// is one value of <see cref="FilterRules.Build"/>.
/// </summary>
public static class FilterRules
{
    private const byte Tcp = 6;
    private const byte Udp = 17;
    private const byte IcmpV6 = 58;

    /// <summary>
    /// Higher weight wins within the sublayer: loopback and tunnel permits outrank the DNS block,
    /// which outranks the address permits, so port 53 to an allowed address is still blocked.
    /// </summary>
    private const byte LoopbackWeight = 15;
    private const byte TunnelWeight = 14;
    private const byte DnsBlockWeight = 13;
    private const byte PermitWeight = 12;
    /// <summary>
    /// Weight 0 puts the catch-all block beneath every permit.
    /// </summary>
    private const byte BlockAllWeight = 0;

    private const byte OwnerWeight = 15;
    private const byte SquatWeight = 14;

    /// <summary>
    /// The kill switch. On both connect layers, loopback, the tunnel interface
    /// <paramref name="tunnelLuid"/>, address configuration and the
    /// <paramref name="allowed"/> addresses are permitted; DNS beside the
    /// tunnel and everything else are blocked.
    /// <para>
    /// With a <paramref name="guard"/>, its ports are kept for its application
    /// at the bind and listen layers and blocked for everyone else.
    /// </para>
    /// </summary>
    public static IReadOnlyList<FilterSpec> Build(
        IReadOnlyCollection<IPAddress> allowed,
        ulong tunnelLuid,
        LoopbackGuard? guard = null,
        string? resolverApp = null)
    {
        ArgumentNullException.ThrowIfNull(allowed);
        ArgumentOutOfRangeException.ThrowIfZero(tunnelLuid);
        // IPv4-mapped v6 addresses are folded to plain v4 so they land on the v4 layer and dedupe
        // against it. The ordinal sort makes the output order stable, so equal inputs build equal
        // lists and Engage can skip reinstalling.
        var addresses = allowed
            .Select(static a => a.IsIPv4MappedToIPv6 ? a.MapToIPv4() : a)
            .Distinct()
            .OrderBy(static a => a.ToString(), StringComparer.Ordinal)
            .ToList();
        var specs = new List<FilterSpec>();
        foreach (var layer in new[] { FilterLayer.ConnectV4, FilterLayer.ConnectV6 })
        {
            var v4 = layer == FilterLayer.ConnectV4;
            specs.Add(new("MivoRa: permit loopback", layer, FilterAction.Permit,
                LoopbackWeight, Loopback: true));
            specs.Add(new("MivoRa: permit tunnel", layer, FilterAction.Permit,
                TunnelWeight, LocalInterface: tunnelLuid));
            // The service's own lookups have to outweigh the DNS block below.
            if (v4 && resolverApp is not null)
                specs.Add(new("MivoRa: permit the service's own lookups",
                    layer, FilterAction.Permit, TunnelWeight,
                    Protocol: Tcp, RemotePort: 53, App: resolverApp));
            specs.Add(new("MivoRa: block DNS beside the tunnel",
                layer, FilterAction.Block, DnsBlockWeight, RemotePort: 53));
            // Without DHCP a lease runs out and is never renewed.
            if (v4)
                specs.Add(new("MivoRa: permit DHCP",
                    layer, FilterAction.Permit, PermitWeight,
                    Protocol: Udp, LocalPort: 68, RemotePort: 67));
            else
            {
                specs.Add(new("MivoRa: permit DHCPv6",
                    layer, FilterAction.Permit, PermitWeight,
                    Protocol: Udp, LocalPort: 546, RemotePort: 547));
                // Router solicitation and neighbour solicitation and
                // advertisement: without them the machine has no v6 address
                // and no default route. The ICMP type is matched as the
                // local port.
                foreach (ushort type in new ushort[] { 133, 135, 136 })
                    specs.Add(new($"MivoRa: permit NDP {type}", layer,
                        FilterAction.Permit, PermitWeight,
                        Protocol: IcmpV6, LocalPort: type));
            }
            // Each address goes only to the connect layer of its own family.
            foreach (var remote in addresses.Where(a => a.AddressFamily ==
                (v4 ? AddressFamily.InterNetwork : AddressFamily.InterNetworkV6)))
                specs.Add(new($"MivoRa: permit {remote}", layer,
                    FilterAction.Permit, PermitWeight, RemoteAddress: remote));
            specs.Add(new("MivoRa: block beside the tunnel",
                layer, FilterAction.Block, BlockAllWeight));
        }
        if (guard is not null)
        {
            // Checked before the cast below, which would otherwise wrap, e.g. 65537 to 1.
            if (guard.Ports.Any(static p => p is < 1 or > 65535))
                throw new ArgumentOutOfRangeException(nameof(guard),
                    "guarded ports are 1-65535");
            var ports = guard.Ports.Select(static p => (ushort)p)
                .Distinct().Order().ToList();
            // Both layers per family: bind keeps others from taking the port, listen from
            // accepting on it. Each port gets a permit for the app at 15 over a block for everyone
            // at 14.
            foreach (var layer in new[] { FilterLayer.BindV4, FilterLayer.BindV6,
                FilterLayer.ListenV4, FilterLayer.ListenV6 })
                foreach (var port in ports)
                {
                    specs.Add(new($"MivoRa: port {port} for xray", layer,
                        FilterAction.Permit, OwnerWeight, LocalPort: port,
                        App: guard.App));
                    specs.Add(new($"MivoRa: port {port} for nobody else", layer,
                        FilterAction.Block, SquatWeight, LocalPort: port));
                }
        }
        // Order is connect layers first, then guard layers; Engage compares this list element by
        // element.
        return specs;
    }
}

/// <summary>Which kind of filter a layer matches.</summary>
public enum FilterLayer
{
    ConnectV4,
    ConnectV6,
    BindV4,
    BindV6,
    ListenV4,
    ListenV6,
}

/// <summary>What a filter does with a match.</summary>
public enum FilterAction
{
    Permit,
    Block,
}

/// <summary>
/// One WFP filter, stated as data. An absent condition means not constrained.
/// </summary>
public sealed record FilterSpec(
    string Name,
    FilterLayer Layer,
    FilterAction Action,
    byte Weight,
    bool Loopback = false,
    ulong? LocalInterface = null,
    IPAddress? RemoteAddress = null,
    byte? Protocol = null,
    ushort? LocalPort = null,
    ushort? RemotePort = null,
    string? App = null)
{
    public override string ToString()
    {
        var conditions = new List<string>();
        if (App is not null) conditions.Add($"app={App}");
        if (Loopback) conditions.Add("loopback");
        // Sixteen hex digits so a LUID always prints at full width, e.g. 0x0000000000000001.
        if (LocalInterface is { } luid) conditions.Add($"interface=0x{luid:X16}");
        if (RemoteAddress is { } remote) conditions.Add($"remote={remote}");
        if (Protocol is { } protocol) conditions.Add($"protocol={protocol}");
        if (LocalPort is { } local) conditions.Add($"local-port={local}");
        if (RemotePort is { } remotePort) conditions.Add($"remote-port={remotePort}");
        return $"{Layer} {Action.ToString().ToLowerInvariant()} {Weight} " +
            (conditions.Count == 0 ? "any" : string.Join(' ', conditions));
    }
}

/// <summary>
/// What one guarded service is allowed to occupy: <paramref name="Ports"/>,
/// kept for the application <paramref name="App"/>.
/// </summary>
public sealed record LoopbackGuard(string App, IReadOnlyCollection<int> Ports);
