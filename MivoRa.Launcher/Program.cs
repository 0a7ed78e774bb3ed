/*
 * Finds a client executable to start and passes the launcher's own arguments on to it. A running
 * client is preferred, and is looked for only when its named mutex exists. Otherwise, if the
 * launcher sits in one of two Program Files folders, the path comes from the service's registry
 * entries; if not, it comes from the highest "v" version subfolder. The install-busy code is
 * returned when setup maintenance is active or when a service image switch is pending.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace MivoRa.Launcher;

internal class Program {
    private const int InstallAlreadyRunning = 1618;

    private static int Main(string[] args) {
        // Checked before any lookup so that no client is started while setup maintenance holds its
        // marker.
        if (SetupMaintenance.InProgress()) return InstallAlreadyRunning;
        // The mutex test gates the slower process scan, and a null path from the scan falls
        // through to the installed lookup.
        var exe = IsClientInstanceAlive() ? GetRunningClientExePath() : null;
        if (exe == null) {
            exe = GetInstalledClientExePath(out var switching);
            if (switching) return InstallAlreadyRunning;
        }
        // A null or empty path starts nothing, and 0 is still returned.
        if (!string.IsNullOrEmpty(exe)) Process.Start(exe, args);
        return 0;
    }

    private static bool IsClientInstanceAlive() {
        Mutex? instance = null;
        try {
            return Mutex.TryOpenExisting("{588dc704-8eac-4a43-9345-ec7186b23f05}", out instance);
        } catch (Exception) {
            return false; // any error: behave as if nothing is running
        } finally { instance?.Dispose(); }
    }

    private static string? GetRunningClientExePath() {
        foreach (var process in Process.GetProcessesByName("MivoRa.Client")) {
            // A null MainModule returns null at once, without trying the other matching processes.
            try { return process.MainModule?.FileName; }
            catch { } // e.g. the process just exited.
            finally { process.Dispose(); }
        }
        return null;
    }

    private static string? GetInstalledClientExePath(out bool switching) {
        switching = false;
        var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        // BaseDirectory usually ends with a separator, so it is trimmed before the
        // case-insensitive comparison.
        if (Array.Exists(["MivoRa", "MivoRa SCM Lab"],
                name => string.Equals(Path.TrimEndingDirectorySeparator(baseDirectory),
                    Path.Combine(programFiles, name), StringComparison.OrdinalIgnoreCase))) {
            using var service = Registry.LocalMachine.OpenSubKey(
                @"SYSTEM\CurrentControlSet\Services\MivoRa Service");
            var command = service?.GetValue("ImagePath") as string;
            var activatedImage = service?.GetValue("MivoRaActivatedImagePath") as string;
            return GetRegisteredClientExePath(baseDirectory, command, activatedImage, out switching);
        }

        var current = new Version(0, 0, 0);
        foreach (var dir in Directory.GetDirectories(baseDirectory, "v*", SearchOption.TopDirectoryOnly)) {
            // Version comparison puts v1.10.0 above v1.9.0, unlike string order; names that fail
            // to parse are skipped.
            if (Version.TryParse(new DirectoryInfo(dir).Name.Replace("v", string.Empty), out var version)
                && version > current)
                current = version;
        }
        return current > new Version(0, 0, 0) ? Path.Combine(baseDirectory, $"v{current}", "MivoRa.Client.exe") : null;
    }

    private static string? GetRegisteredClientExePath(string root, string? command, string? activatedImage, out bool switching) {
        // A switch is pending only when an activated image is recorded and differs from ImagePath;
        // the caller then returns the busy code.
        switching = activatedImage != null
            && !string.Equals(command, activatedImage, StringComparison.OrdinalIgnoreCase);
        if (switching) return null;
        // ImagePath must be wrapped in quotes, such as "C:\Program
        // Files\MivoRa\v2.1.0\MivoRaService.exe" with the quotes included.
        if (command is null || command.Length <= 2 || command[0] != '"' || command[^1] != '"') return null;
        var installRoot = Path.GetDirectoryName(command[1..^1]);
        var versionDirectory = Path.GetFileName(installRoot);
        // Build < 0 rejects two-part names such as v2.1, so at least three version parts are
        // required.
        if (versionDirectory is null or { Length: <= 1 }
            || versionDirectory[0] != 'v'
            || !Version.TryParse(versionDirectory.AsSpan(1), out var version)
            || version.Build < 0)
            return null;
        // The path is rebuilt from the launcher's root, so a service image anywhere else fails the
        // exact match below.
        var expected = Path.Combine(root, $"v{version}");
        if (!string.Equals(command, $"\"{Path.Combine(expected, "MivoRaService.exe")}\"",
                StringComparison.OrdinalIgnoreCase))
            return null;
        var client = Path.Combine(expected, "client", "MivoRa.Client.exe");
        return File.Exists(client) ? client : null;
    }
}
