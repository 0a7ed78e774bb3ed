using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MivoRa.Tunnel.Windows.Native;

public sealed partial class Wintun
{
    private const int ErrorNotFound = 1168;

    /// <summary>
    /// Creates the adapter through wintun.dll and returns its LUID. From here on the driver's log
    /// lines go to the log; those written during the create are quoted in its failure.
    /// </summary>
    private unsafe ulong CreateNow(string name, Guid id)
    {
        var said = new List<string>();
        using (lines.EnterScope()) { sink = log; capture = said; }
        try
        {
            ((delegate* unmanaged<delegate* unmanaged<int, ulong, char*, void>, void>)Export("WintunSetLogger"))(&OnLog);
            nint created;
            fixed (char* n = name, t = TunnelType)
                created = ((delegate* unmanaged<char*, char*, Guid*, nint>)Export("WintunCreateAdapter"))(n, t, &id);
            if (created == 0)
            {
                var error = Marshal.GetLastSystemError();
                string driver;
                using (lines.EnterScope()) driver = string.Join("; ", said);
                var message = $"WintunCreateAdapter: {new Win32Exception(error).Message} ({Listed(id)}){(driver.Length > 0 ? ": " + driver : "")}";
                // A device Windows has disabled answers as not found.
                throw error == ErrorNotFound ? new AdapterDisabledException(error, message) : new Win32Exception(error, message);
            }
            adapter = created;
            ulong luid;
            ((delegate* unmanaged<nint, ulong*, void>)Export("WintunGetAdapterLUID"))(created, &luid);
            return luid;
        }
        finally
        {
            using (lines.EnterScope()) capture = null;
        }
    }

    /// <summary>Closing the last handle removes the adapter.</summary>
    public unsafe void Close()
    {
        if (adapter == 0) return;
        ((delegate* unmanaged<nint, void>)Export("WintunCloseAdapter"))(adapter);
        adapter = 0;
    }
}
