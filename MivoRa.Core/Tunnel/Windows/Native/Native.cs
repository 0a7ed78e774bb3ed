/*
 * Windows-specific helpers for the tunnel: a JSON journal of routes kept on disk, a writer for
 * files that only LocalSystem and Administrators can access, a lookup of which process listens on
 * a local IPv4 TCP port, and explicit-layout structs used with native networking and job calls.
 * The classes share no state, and each holds at most a path given at construction. The structs
 * name only some fields at fixed offsets, and their Size keeps the full footprint so native code
 * sees a buffer of the whole length.
 */
using System.ComponentModel;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Text.Json;

namespace MivoRa.Tunnel.Windows.Native;

/// <summary>
/// Persists routes as a JSON array at one path, so a later Read returns what the last Write stored.
/// </summary>
public sealed class RouteJournal(string path) : IRouteJournal
{
    private string journalPath = path;
    public IReadOnlyList<Route> Read()
    {
        try
        {
            // A JSON literal null deserializes to null and gives an empty list. Malformed JSON, or
            // an address string that IPAddress.Parse rejects, throws out of Read, because only the
            // missing-file and missing-directory cases are caught.
            var entries = JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(journalPath)) ?? new();
            return entries.Select(e => new Route(IPAddress.Parse(e.Destination), e.PrefixLength, e.Luid, IPAddress.Parse(e.NextHop))).ToList();
        }
        catch (FileNotFoundException) { return Array.Empty<Route>(); }
        catch (DirectoryNotFoundException) { return Array.Empty<Route>(); }
    }
    public void Write(IReadOnlyList<Route> routes)
    {
        // GetFullPath comes first so that a bare file name still yields a directory to create,
        // instead of an empty directory name.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(journalPath))!);
        var tmp = journalPath + ".tmp";
        // The list is written to a sibling .tmp file and then moved over the journal with
        // overwrite. A crash partway through the write therefore leaves the previous journal in
        // place rather than a truncated one.
        File.WriteAllText(tmp, JsonSerializer.Serialize(routes.Select(r => new Entry(r.Destination.ToString(), r.PrefixLength, r.Luid, r.NextHop.ToString())).ToList()));
        File.Move(tmp, journalPath, true);
    }
    private sealed record Entry(string Destination, int PrefixLength, ulong Luid, string NextHop);
}

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class SecretFiles : ISecretFiles
{
    /// <summary>
    /// Replaces any existing file. The old one is deleted first because the create below uses
    /// CreateNew, which throws if the path already exists.
    /// </summary>
    public void Write(string path, string content)
    {
        Delete(path);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var security = new FileSecurity();
        // The descriptor is protected without keeping inherited rules, so only the explicit Allow
        // entries below apply: LocalSystem and the built-in Administrators group, each with full
        // control.
        security.SetAccessRuleProtection(true, false);
        foreach (var sid in new[] { System.Security.Principal.WellKnownSidType.LocalSystemSid, System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid })
            security.AddAccessRule(new FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(sid, null), FileSystemRights.FullControl, AccessControlType.Allow));
        // The ACL is applied as the file is created, so the file never exists with inherited
        // permissions. FileShare.None keeps other handles out while the content is written.
        using var stream = new FileInfo(path).Create(FileMode.CreateNew, FileSystemRights.Write, FileShare.None, 4096, FileOptions.None, security);
        stream.Write(Encoding.UTF8.GetBytes(content));
    }
    public void Delete(string path)
    {
        // File.Delete does nothing for a missing file but throws when the directory is missing, so
        // that case returns early.
        if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path)))) return;
        File.Delete(path);
    }
}

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class TcpListeners : ITcpListeners
{
    private const int AfInet = 2;
    private const int TcpTableOwnerPidListener = 3;
    private const uint ErrorInsufficientBuffer = 122;
    private const uint Loopback = 0x0100007f;
    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern unsafe uint GetExtendedTcpTable(nint table, uint* size, int order, int family, int tableClass, uint reserved);
    /// <summary>
    /// Returns the process id of a listener on the port whose local address is either the any
    /// address (0) or the loopback constant, or null when no row matches.
    /// </summary>
    public unsafe int? OwnerOf(int port)
    {
        uint size = 0;
        // This first call passes a null table and only reports the needed size through the size
        // pointer.
        var result = GetExtendedTcpTable(0, &size, 0, AfInet, TcpTableOwnerPidListener, 0);
        // The loop handles a table that grows between the sizing call and the fill call. In that
        // case the fill call returns the insufficient-buffer code with an updated size, and
        // continue allocates a larger buffer. Any other failure code leaves the loop and throws.
        while (result == ErrorInsufficientBuffer)
        {
            var table = Marshal.AllocHGlobal((int)size);
            try
            {
                result = GetExtendedTcpTable(table, &size, 0, AfInet, TcpTableOwnerPidListener, 0);
                if (result != 0) continue;
                // The buffer begins with a 32-bit row count, and the rows follow at offset 4.
                var count = *(uint*)table;
                var rows = (MibTcpRowOwnerPid*)(table + 4);
                for (var i = 0; i < count; i++)
                    if (rows[i].Port == port && (rows[i].LocalAddr == 0 || rows[i].LocalAddr == Loopback)) return (int)rows[i].OwningPid;
                return null;
            }
            finally { Marshal.FreeHGlobal(table); }
        }
        // This is also reached when the sizing call returns anything other than the
        // insufficient-buffer code.
        throw new Win32Exception((int)result, "GetExtendedTcpTable");
    }
}

[InlineArray(16)]
internal struct Bytes16
{
    private byte element;
}

internal struct DnsInterfaceSettings
{
    public const uint Version1 = 1;
    public const ulong SettingIpv6 = 1;
    public const ulong SettingNameserver = 2;
    public uint Version;
    public ulong Flags;
    public nint Domain;
    public nint NameServer;
    public nint SearchList;
    public uint RegistrationEnabled;
    public uint RegisterAdapterName;
    public uint EnableLlmnr;
    public uint QueryAdapterName;
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
internal struct IpAddressPrefix
{
    [FieldOffset(0)] public SockAddrInet Prefix;
    [FieldOffset(28)] public byte PrefixLength;
}

[StructLayout(LayoutKind.Explicit, Size = 144)]
internal struct JobExtendedLimitInformation
{
    public const uint KillOnJobClose = 0x2000;
    [FieldOffset(16)] public uint LimitFlags;
}

[StructLayout(LayoutKind.Explicit, Size = 104)]
internal struct MibIpForwardRow2
{
    public const uint ProtocolNetmgmt = 3;
    [FieldOffset(0)] public ulong InterfaceLuid;
    [FieldOffset(8)] public uint InterfaceIndex;
    [FieldOffset(12)] public IpAddressPrefix DestinationPrefix;
    [FieldOffset(44)] public SockAddrInet NextHop;
    [FieldOffset(72)] public byte SitePrefixLength;
    [FieldOffset(76)] public uint ValidLifetime;
    [FieldOffset(80)] public uint PreferredLifetime;
    [FieldOffset(84)] public uint Metric;
    [FieldOffset(88)] public uint Protocol;
    [FieldOffset(92)] public byte Loopback;
    [FieldOffset(93)] public byte AutoconfigureAddress;
    [FieldOffset(94)] public byte Publish;
    [FieldOffset(95)] public byte Immortal;
    [FieldOffset(96)] public uint Age;
    [FieldOffset(100)] public uint Origin;
}

[StructLayout(LayoutKind.Explicit, Size = 168)]
internal struct MibIpInterfaceRow
{
    [FieldOffset(0)] public ushort Family;
    [FieldOffset(8)] public ulong InterfaceLuid;
    [FieldOffset(16)] public uint InterfaceIndex;
    [FieldOffset(44)] public byte UseAutomaticMetric;
    [FieldOffset(144)] public uint SitePrefixLength;
    [FieldOffset(148)] public uint Metric;
    [FieldOffset(152)] public uint NlMtu;
    [FieldOffset(156)] public byte Connected;
}

[StructLayout(LayoutKind.Explicit, Size = 80)]
internal struct MibUnicastIpAddressRow
{
    public const uint DadStatePreferred = 4;
    [FieldOffset(0)] public SockAddrInet Address;
    [FieldOffset(32)] public ulong InterfaceLuid;
    [FieldOffset(40)] public uint InterfaceIndex;
    [FieldOffset(44)] public uint PrefixOrigin;
    [FieldOffset(48)] public uint SuffixOrigin;
    [FieldOffset(52)] public uint ValidLifetime;
    [FieldOffset(56)] public uint PreferredLifetime;
    [FieldOffset(60)] public byte OnLinkPrefixLength;
    [FieldOffset(61)] public byte SkipAsSource;
    [FieldOffset(64)] public uint DadState;
    [FieldOffset(68)] public uint ScopeId;
    [FieldOffset(72)] public long CreationTimeStamp;
}
