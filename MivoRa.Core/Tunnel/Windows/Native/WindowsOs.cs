/*
 * Builds the Windows data-plane dependencies in one place. A single ChildProcesses and a single
 * IpHelper are wired into every component that uses them. Executable paths come from the version
 * directory, and the hev.yml and routes.json paths come from the state directory.
 */
using System.Net.Sockets;
using System.Runtime.Versioning;
using MivoRa.Firewall;
using MivoRa.Session;
using MivoRa.Tunnel;
namespace MivoRa.Tunnel.Windows.Native;

/// <summary>Everything that touches Wintun, Windows networking state, child processes, files, and listeners.</summary>
public static class WindowsOs
{
    [SupportedOSPlatform("windows")]
    public static DataPlaneOs Create(string versionDirectory, string wintunPath, string stateDirectory, Action<string, bool> log)
    {
        var processes = new ChildProcesses();
        var ip = new IpHelper();
        return new DataPlaneOs(processes, new TcpListeners(),
            new HevProcess(processes, new SecretFiles(), Path.Combine(versionDirectory, "hev", "hev-socks5-tunnel.exe"), Path.Combine(stateDirectory, "hev.yml")),
            new WintunAdapter(new Wintun(wintunPath, line => log(line, false)), ip, new TickTime(), log),
            ip,
            new RouteJournal(Path.Combine(stateDirectory, "routes.json")),
            new PhysicalNetwork(ip),
            Path.Combine(versionDirectory, "xray.exe"));
    }
}
