using MivoRa.Session;

namespace MivoRa.Tunnel.Windows;

/// <summary>The operating system parts the data plane runs on (built by WindowsOs.Create).</summary>
public sealed record DataPlaneOs(
    IProcessLauncher Processes,
    ITcpListeners Listeners,
    IHevRuntime Hev,
    WintunAdapter Adapter,
    IIpHelper Ip,
    IRouteJournal Journal,
    IPhysicalNetwork Physical,
    string XrayPath);

/// <summary>Why the data plane did not start.</summary>
public sealed record DataPlaneFailure(TunnelEndReason Reason, string Diagnostic);
