// Starts the stand-ins that run as programs of their own: "api" is the product's API server.
using MivoRa.StandIns.Api;

if (args.Length == 0 || args[0] != "api")
{
    Console.Error.WriteLine("usage: MivoRa.StandIns api [--port N] [--out <folder for environment.json>]");
    return 2;
}

int port = args.SkipWhile(a => a != "--port").Skip(1).Select(int.Parse).FirstOrDefault();
string output = args.SkipWhile(a => a != "--out").Skip(1).FirstOrDefault() ?? Directory.GetCurrentDirectory();

await using ApiServer server = new(new ApiState(), Console.WriteLine);
await server.StartAsync(port);
string environment = server.WriteEnvironment(output);
Console.WriteLine($"API stand-in on {server.Url}; client settings in {environment}. Ctrl+C stops it.");

TaskCompletionSource stop = new();
using var interrupt = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGINT, _ => stop.TrySetResult());
using var terminate = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGTERM, _ => stop.TrySetResult());
await stop.Task;
return 0;
