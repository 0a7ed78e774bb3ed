using System.IO.Pipes;
using System.Net.Sockets;
using System.Runtime.Versioning;
using Microsoft.Win32;
using MivoRa.Configurations.Defaults;

namespace MivoRa.ProcessCommunication.Common;

/// <summary>
/// Where the service's gRPC server listens. On Windows: the named pipe whose name the registry
/// holds (<see cref="NamedPipeConfiguration"/>). Elsewhere: a Unix socket, at the
/// <c>service_socket</c> of the settings file beside the program, or beside the service's files.
/// </summary>
public static class ServiceEndpoint
{
    private const string SOCKET_SETTING = "service_socket";
    private const int PIPE_WAIT_MS = 2000;

    public static string SocketPath(string settingsFile) => ApiEnvironments.Setting(settingsFile, SOCKET_SETTING)
        ?? Path.Combine(Path.GetDirectoryName(DefaultConfiguration.ServiceSettingsFilePath)!, "MivoRaService.sock");

    [SupportedOSPlatform("windows")]
    public static string? PipeName()
    {
        using var key = Registry.LocalMachine.OpenSubKey(NamedPipeConfiguration.REGISTRY_PATH);
        return key?.GetValue(NamedPipeConfiguration.REGISTRY_KEY) as string;
    }

    /// <summary>A handler whose every connection goes to the service's pipe or socket.</summary>
    public static SocketsHttpHandler Handler(string settingsFile) => new()
    {
        ConnectCallback = async (_, ct) =>
        {
            if (OperatingSystem.IsWindows())
            {
                NamedPipeClientStream pipe = new(".", PipeName() ?? throw new IOException("the service has no pipe registered"),
                    PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    // The name stays registered while the service is stopped: waiting is bounded, so
                    // a stopped service reads as unavailable instead of holding the call.
                    await pipe.ConnectAsync(PIPE_WAIT_MS, ct);
                    return pipe;
                }
                catch
                {
                    await pipe.DisposeAsync();
                    throw;
                }
            }

            Socket socket = new(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                await socket.ConnectAsync(new UnixDomainSocketEndPoint(SocketPath(settingsFile)), ct);
                return new NetworkStream(socket, ownsSocket: true);
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        },
    };
}
