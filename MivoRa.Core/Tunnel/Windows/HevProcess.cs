/*
 * Writes the tunnel configuration to configPath, starts the executable with that path as its sole
 * argument, and watches the child in the background. When the child exits, its trimmed output tail
 * is read, the child is disposed, and then completion receives the exit code and tail. Running
 * yields the pid and exit task only while that task is incomplete.
 */
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

public sealed class HevProcess : IHevRuntime
{
    IProcessLauncher launcher;
    ISecretFiles files;
    string exePath;
    string configPath;
    IChildProcess? process;

    public HevProcess(IProcessLauncher launcher, ISecretFiles files, string exePath, string configPath)
    {
        this.launcher = launcher;
        this.files = files;
        this.exePath = exePath;
        this.configPath = configPath;
    }

    public void Run(string config, Action<int, string> completion)
    {
        files.Write(configPath, config);
        var p = launcher.Start(exePath, [configPath], null);
        process = p;
        Watch(p, completion);
    }

    static async Task Watch(IChildProcess p, Action<int, string> completion)
    {
        var code = await p.Exited;
        // The tail is read before Dispose, so completion still gets the output after the child
        // object is released.
        var captured = p.OutputTail.Trim();
        p.Dispose();
        completion(code, captured);
    }

    public string OutputTail => process?.OutputTail ?? "";

    public (int Pid, Task Exit)? Running => process is { Exited.IsCompleted: false } p
        ? (p.Id, p.Exited)
        : null;

    public void Quit() => process?.Kill();

    public void Clear() => files.Delete(configPath);
}
