using System.Diagnostics;
using MivoRa;

namespace MivoRa.Tests.Launcher;

public class LauncherTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("launcher").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public void StartsTheHighestClientWithTheLauncherArguments()
    {
        // Only the launcher itself is present, with no client folder: it exits 0 and starts
        // nothing.
        foreach (var file in new[] { "MivoRa.dll", "MivoRa.runtimeconfig.json" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(_root, file));
        Assert.Equal(0, RunLauncher());
        Assert.Empty(Directory.GetFiles(_root, "started-*"));

        MakeClient("v1.2.3");
        // As strings, "v1.2.3" sorts above "v1.10.0", so starting v1.10.0 shows the versions are
        // compared as numbers.
        MakeClient("v1.10.0");
        // An argument containing a space must arrive as a single argument.
        Assert.Equal(0, RunLauncher("--tray", "two words"));
        var started = Path.Combine(_root, "started-v1.10.0");
        // The launcher can exit before the client it started has written its file, so the test
        // polls.
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!File.Exists(started) && DateTime.UtcNow < deadline) Thread.Sleep(50);
        // IFS='|' makes $* join the arguments with '|'.
        Assert.Equal("--tray|two words", File.ReadAllText(started).Trim());
        Assert.False(File.Exists(Path.Combine(_root, "started-v1.2.3")));
    }

    [Fact]
    public void MaintenanceMarkerHoldsOnlyWhenSystemOrAdministratorsOwnItUnreleased()
    {
        // S-1-5-18 is LocalSystem and S-1-5-32-544 is Administrators. Only an unreleased marker
        // owned by one of them holds.
        Assert.True(SetupMaintenance.InProgress(() => new SetupMaintenance.Marker("S-1-5-18", false)));
        Assert.True(SetupMaintenance.InProgress(() => new SetupMaintenance.Marker("S-1-5-32-544", false)));
        Assert.False(SetupMaintenance.InProgress(() => new SetupMaintenance.Marker("S-1-5-18", true)));
        Assert.False(SetupMaintenance.InProgress(() => new SetupMaintenance.Marker("S-1-5-21-1-2-3-1001", false)));
        Assert.False(SetupMaintenance.InProgress(() => null));
        Assert.False(SetupMaintenance.InProgress()); // no marker off Windows
    }

    private void MakeClient(string version)
    {
        var exe = Path.Combine(Directory.CreateDirectory(Path.Combine(_root, version)).FullName, "MivoRa.Client.exe");
        var started = Path.Combine(_root, "started-" + version);
        // Written aside and moved, so the test never reads the file before the arguments are in it.
        File.WriteAllText(exe, $"#!/bin/sh\nIFS='|'; echo \"$*\" > '{started}.tmp' && mv '{started}.tmp' '{started}'\n");
        // Sets a Unix file mode and starts a shell script, so this test needs a Unix host.
        File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    private int RunLauncher(params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = _root };
        info.ArgumentList.Add(Path.Combine(_root, "MivoRa.dll"));
        foreach (var arg in args) info.ArgumentList.Add(arg);
        using var launcher = Process.Start(info)!;
        Assert.True(launcher.WaitForExit(30_000));
        return launcher.ExitCode;
    }
}
