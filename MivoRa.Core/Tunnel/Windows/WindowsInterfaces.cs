/*
 * Defines the boundaries between the Windows tunnel logic and the operating system: Wintun adapter
 * creation, child processes, ACL-protected files, the route journal, the hev runtime, TCP listener
 * lookup, IP helper operations, physical-network resolve and connect, and session API calls.
 * WindowsOs.Create supplies the concrete implementations, for example RouteJournal, SecretFiles
 * and TcpListeners.
 */
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Net.Http.Json;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Channels;
using MivoRa.Firewall;
using MivoRa.Session;
using MivoRa.Tunnel;
using Microsoft.Win32.SafeHandles;
using SessionVpn = MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

public interface IWintun
{
    Task<ulong> Create(string name, Guid id);
    void Close();
}

public interface IChildProcess : IDisposable
{
    int Id { get; }
    Task<int> Exited { get; }
    string OutputTail { get; }
    void Kill();
}

public interface IProcessLauncher
{
    /// <summary>
    /// input is nullable, so a child can be started with no input text.
    /// </summary>
    IChildProcess Start(string path, IReadOnlyList<string> arguments, string? input);
}

public interface ISecretFiles
{
    void Write(string path, string content);
    void Delete(string path);
}

/// <summary>
/// In RouteJournal, Read yields an empty list when the file or its directory is missing, and Write
/// replaces the whole stored list rather than appending to it.
/// </summary>
public interface IRouteJournal
{
    IReadOnlyList<Route> Read();
    void Write(IReadOnlyList<Route> routes);
}

public interface IHevRuntime
{
    void Run(string config, Action<int, string> completion);
    string OutputTail { get; }
    (int Pid, Task Exit)? Running { get; }
    void Quit();
    void Clear();
}

/// <summary>
/// TcpListeners returns the owning process id of a listener on the port bound to the any or
/// loopback address, or null when there is none.
/// </summary>
public interface ITcpListeners { int? OwnerOf(int port); }

public interface IIpHelper
{
    void AddAddress(ulong luid, IPAddress address, int prefixLength);
    void DeleteAddress(ulong luid, IPAddress address);
    void SetInterface(ulong luid, AddressFamily family, int mtu, int metric);
    void SetDns(Guid interfaceId, IReadOnlyList<IPAddress> servers);
    PhysicalRoute PhysicalDefault(AddressFamily family, ulong tunnel);
    void AddRoute(Route route);
    bool DeleteRoute(Route route);
    (long Received, long Packets, long Sent) Counters(Guid interfaceId);
    bool LinkUp(Guid interfaceId);
    bool Present(Guid interfaceId);
}

public interface IPhysicalNetwork
{
    Task<IPAddress> Resolve(string host, ulong tunnel, CancellationToken ct);
    Task<Stream> Connect(IPEndPoint target, ulong tunnel, CancellationToken ct);
    SessionVpn.Access<ulong> Current(ulong tunnel);
}

public interface ISessionLinks
{
    Task<SessionVpn.Answer> Challenge(int candidate, long timeoutMs, CancellationToken ct);
    Task<SessionVpn.Bulk> Bulk(int candidate, int bytes, CancellationToken ct);
    Task<SessionVpn.Proof> Prove(int candidate, CancellationToken ct);
    Task<SessionVpn.Trace> Trace(string entryId, CancellationToken ct);
    Task<SessionVpn.Renewal> Renew(bool throughTunnel, CancellationToken ct);
    Task<bool> Report(SessionVpn.TransportReport report, bool throughTunnel, CancellationToken ct);
    Task<string> NetworkTag(CancellationToken ct);
    Task<IReadOnlyList<IPAddress>> ResolveApi(CancellationToken ct);
}
