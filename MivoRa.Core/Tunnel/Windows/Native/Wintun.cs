/*
 * Wraps Wintun by loading the native library on the first export lookup and running adapter
 * creation on the thread pool. Native log callbacks become text lines that go to a static sink and
 * an optional capture list, both guarded by one lock.
 */
using Vpn = MivoRa.Session.Vpn;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Win32;
using MivoRa.Session;
using MivoRa.Tunnel;

namespace MivoRa.Tunnel.Windows.Native;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed partial class Wintun : IWintun
{
    /// <summary>
    /// These fields are static because OnLog is an unmanaged callback with no instance to reach, so
    /// every Wintun instance shares them.
    /// </summary>
    private static readonly Lock lines = new();
    private string dll;
    private Action<string> log;
    private const string TunnelType = "MivoRa";
    private static Action<string>? sink;
    private static List<string>? capture;
    private nint library;
    private nint adapter;
    public Wintun(string dllPath, Action<string> log)
    {
        dll = dllPath;
        this.log = log;
    }
    public Task<ulong> Create(string name, Guid id) => Task.Run(() => CreateNow(name, id));
    private static string Listed(Guid id)
    {
        var hit = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            string.Equals(n.Id, id.ToString("B"), StringComparison.OrdinalIgnoreCase));
        return hit is null ? "our adapter not listed" : $"our adapter listed as '{hit.Name}' ({hit.OperationalStatus})";
    }
    [UnmanagedCallersOnly]
    private static unsafe void OnLog(int level, ulong timestamp, char* message)
    {
        try
        {
            var text = $"wintun {(level switch { 1 => "warning", 2 => "error", _ => "info" })}: {new string(message)}";
            Action<string>? output;
            // The sink is copied under the lock and invoked after leaving it, so a slow sink does
            // not hold the lock. Exceptions are swallowed because they cannot cross the native
            // callback.
            using (lines.EnterScope()) { capture?.Add(text); output = sink; }
            output?.Invoke(text);
        }
        catch { }
    }
    private nint Export(string name)
    {
        if (library == 0) library = NativeLibrary.Load(dll);
        return NativeLibrary.GetExport(library, name);
    }
}
