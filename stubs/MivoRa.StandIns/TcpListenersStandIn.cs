// Stands in for GetExtendedTcpTable under XrayProcess's readiness wait, on Linux: the process that
// owns the listening loopback socket on a port, read from /proc/net/tcp and the processes' fds.
using System.Globalization;
using MivoRa.Tunnel.Windows;

namespace MivoRa.StandIns;

public sealed class TcpListenersStandIn : ITcpListeners
{
    public int? OwnerOf(int port)
    {
        // Columns: sl, local address:port (hex), remote, state (0A = listening), …, inode (10th).
        var inode = File.ReadLines("/proc/net/tcp").Skip(1)
            .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .FirstOrDefault(c => c[3] == "0A" && int.Parse(c[1].Split(':')[1], NumberStyles.HexNumber) == port)?[9];
        if (inode is null) return null;
        foreach (var process in Directory.EnumerateDirectories("/proc"))
        {
            if (!int.TryParse(Path.GetFileName(process), out var pid)) continue;
            try
            {
                if (Directory.EnumerateFiles(Path.Combine(process, "fd")).Any(fd => new FileInfo(fd).LinkTarget == $"socket:[{inode}]"))
                    return pid;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
        }
        return null;
    }
}
