// Starts the stand-ins that run as programs of their own: "api" is the product's API server;
// "service" is the service's own host (ServiceHost) serving the tunnel example (TunnelStandIns) on
// the socket that the API stand-in's environment.json names.
using System.Net.Http;
using MivoRa.Configurations.Defaults;
using MivoRa.ProcessCommunication.Common;
using MivoRa.Service;
using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.StandIns;
using MivoRa.StandIns.Api;

if (args.Length == 0 || args[0] is not ("api" or "service"))
{
    Console.Error.WriteLine("usage: MivoRa.StandIns api [--port N] [--out <folder for environment.json>]");
    Console.Error.WriteLine("       MivoRa.StandIns service --env <environment.json> [--state <folder>]");
    return 2;
}

string? Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
TaskCompletionSource stop = new();
// The signal is taken, not left to end the process: the cleanup below still runs.
void Stop(System.Runtime.InteropServices.PosixSignalContext signal)
{
    signal.Cancel = true;
    stop.TrySetResult();
}
using var interrupt = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGINT, Stop);
using var terminate = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGTERM, Stop);

if (args[0] == "service")
{
    string settings = Path.GetFullPath(Option("--env") ?? "environment.json");
    string state = Option("--state") ?? Path.Combine(Path.GetDirectoryName(settings)!, "service");
    var env = ApiEnvironments.Read(settings);
    TunnelStandIns tunnel = TunnelStandIns.Create(state, new BootstrapConfig(env.ManifestPublicKeys, env.ManifestEnvironment, env.BootstrapUrls),
        env.SeedManifest, () => (SocketsHttpHandler)env.CreateHandler(), new Version(1, 0), (line, failure) => Console.WriteLine((failure ? "ERROR " : "") + line));
    using (tunnel.Connection)
    {
        string socket = ServiceEndpoint.SocketPath(settings);
        await using (await ServiceHost.StartAsync(tunnel.Connection, socket, Path.Combine(state, "service.log")))
        {
            Console.WriteLine($"Service host on {socket}, serving the stand-in tunnel (state in {state}). Ctrl+C stops it.");
            await stop.Task;
        }
        await tunnel.Connection.DisconnectAsync();
    }
    return 0;
}

int port = args.SkipWhile(a => a != "--port").Skip(1).Select(int.Parse).FirstOrDefault();
string output = Option("--out") ?? Directory.GetCurrentDirectory();

// The selection and echo timeout the tests serve (the echo within the selection's give-up time),
// so a tunnel started by hand races the hub entries on loopback.
await using ApiServer server = new(new ApiState
{
    TransportSelection = ApiState.LoopbackSelection() with { HubChallengeBudget = 1000 },
    Tunnel = TunnelSettings.Shipped with { EchoTimeoutMs = 2000 },
}, Console.WriteLine);
await server.StartAsync(port);
string environment = server.WriteEnvironment(output);
Console.WriteLine($"API stand-in on {server.Url}; client settings in {environment}. Ctrl+C stops it.");
await stop.Task;
return 0;
