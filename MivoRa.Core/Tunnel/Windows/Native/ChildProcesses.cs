using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows.Native;

/// Starts child processes whose life is tied to this one.
public sealed class ChildProcesses : IProcessLauncher
{
    [DllImport("kernel32.dll", EntryPoint = "CreateJobObjectW", ExactSpelling = true, SetLastError = true)]
    private static extern nint CreateJobObjectW(nint attributes, nint name);

    [DllImport("kernel32.dll", EntryPoint = "SetInformationJobObject", ExactSpelling = true, SetLastError = true)]
    private static extern unsafe bool SetInformationJobObject(nint job, int infoClass, void* info, uint length);

    [DllImport("kernel32.dll", EntryPoint = "AssignProcessToJobObject", ExactSpelling = true, SetLastError = true)]
    private static extern bool AssignProcessToJobObject(nint job, nint process);

    /// A job whose last handle closes takes every process in it down with it.
    /// The handle lives as long as this launcher: a crash takes the children
    /// too, instead of leaving a proxy running with nothing connected to it.
    private readonly nint job = OperatingSystem.IsWindows() ? KillOnCloseJob() : 0;

    public IChildProcess Start(string path, IReadOnlyList<string> arguments, string? input)
    {
        var info = new ProcessStartInfo(path)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            // No byte-order mark on a JSON document that is then parsed.
            StandardInputEncoding = new UTF8Encoding(false),
        };

        // Arguments are passed as elements, never joined into a command line.
        foreach (var a in arguments) info.ArgumentList.Add(a);

        // Needed for the exit wait and the output events.
        var process = new Process { StartInfo = info, EnableRaisingEvents = true };
        process.Start();

        var child = new Child(process);

        // Both streams are kept, bounded, for the caller to report failures with.
        process.OutputDataReceived += (_, e) => child.Append(e.Data);
        process.ErrorDataReceived += (_, e) => child.Append(e.Data);

        // Into the job before its output is read.
        if (OperatingSystem.IsWindows() && !AssignProcessToJobObject(job, process.Handle))
        {
            var error = Marshal.GetLastPInvokeError();
            // Killed so no child runs outside the job.
            process.Kill();
            throw new Win32Exception(error, "AssignProcessToJobObject");
        }

        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        // The input is written once and closed.
        try
        {
            // Reading has already begun, so a child that prints while its input arrives does not
            // stall on a full output pipe.
            if (input is not null) process.StandardInput.Write(input);

            // Closing gives the child end of input.
            process.StandardInput.Close();
        }
        catch (IOException)
        {
            // The process closed its input or exited. Watching it goes on.
        }

        return child;
    }

    [SupportedOSPlatform("windows")]
    private static nint KillOnCloseJob()
    {
        var job = CreateJobObjectW(0, 0);
        if (job == 0) throw new Win32Exception(Marshal.GetLastPInvokeError(), "CreateJobObjectW");

        var limits = new JobExtendedLimitInformation
        {
            // JOB_OBJECT_LIMIT_KILL_ON_JOB_CLOSE.
            LimitFlags = JobExtendedLimitInformation.KillOnJobClose,
        };

        unsafe
        {
            // 9 is JobObjectExtendedLimitInformation.
            if (!SetInformationJobObject(job, 9, &limits, (uint)sizeof(JobExtendedLimitInformation)))
                throw new Win32Exception(Marshal.GetLastPInvokeError(), "SetInformationJobObject");
        }

        return job;
    }

    /// One running process and what it printed last.
    private sealed class Child(Process process) : IChildProcess
    {
        /// <summary>
        /// The tail keeps only the last 4096 characters; trimming from the front may cut a line in
        /// half.
        /// </summary>
        private const int TailChars = 4096;

        private readonly StringBuilder tail = new();

        public int Id => process.Id;

        /// <summary>
        /// Created once per child, so every caller awaits the same exit.
        /// </summary>
        public Task<int> Exited { get; } = Wait(process);

        /// What reached either stream recently, for failures. Bounded: a
        /// process that never stops talking must not grow this without limit.
        public string OutputTail { get { lock (tail) return tail.ToString(); } }

        public void Append(string? line)
        {
            if (line is null) return;

            lock (tail)
            {
                tail.AppendLine(line);
                if (tail.Length > TailChars) tail.Remove(0, tail.Length - TailChars);
            }
        }

        private static async Task<int> Wait(Process process)
        {
            await process.WaitForExitAsync();
            return process.ExitCode;
        }

        public void Kill()
        {
            try
            {
                // The whole tree goes, not just the direct child. An InvalidOperationException, as
                // when there is no process to kill, is ignored.
                process.Kill(entireProcessTree: true);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void Dispose() => process.Dispose();
    }
}
