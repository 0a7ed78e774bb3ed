using MivoRa.OperatingSystems.TaskScheduling.Contracts;
using Microsoft.Win32.TaskScheduler;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.OperatingSystemLogs;

namespace MivoRa.OperatingSystems.TaskScheduling;

public class TaskScheduler : ITaskScheduler
{
    private readonly ILogger _logger;

    public TaskScheduler(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Returns false instead of throwing. Any failure, including invalid paths or missing rights,
    /// is logged and swallowed.
    /// </summary>
    public bool Create(string taskName, string exePath, string args)
    {
        try
        {
            CreateScheduledTask(taskName, exePath, args);
        }
        catch (Exception ex)
        {
            _logger.Error<OperatingSystemLog>(
                "Exception thrown when creating a scheduled task.",
                ex,
                0);
            return false;
        }

        return true;
    }

    private static void CreateScheduledTask(string taskName, string exePath, string args)
    {
        // The service connection is disposed when this method returns, so the task must be
        // registered before then.
        using var ts = new TaskService();
        var task = ts.NewTask();

        // Start automatically at boot.
        task.Triggers.Add(new BootTrigger());

        // Action
        task.Actions.Add(new ExecAction(exePath, args));

        // Run as SYSTEM (S-1-5-18) with highest privileges, like a service.
        task.Principal.UserId = "S-1-5-18";
        task.Principal.RunLevel = TaskRunLevel.Highest;
        // ServiceAccount logon pairs with the SYSTEM SID so registration needs no stored password.
        task.Principal.LogonType = TaskLogonType.ServiceAccount;

        // Don't stop on battery, idle, etc.
        task.Settings.DisallowStartIfOnBatteries = false;
        task.Settings.StopIfGoingOnBatteries = false;
        task.Settings.IdleSettings.StopOnIdleEnd = false;
        task.Settings.ExecutionTimeLimit = TimeSpan.Zero; // no time limit

        // Registration happens only after every setting is applied. Nothing is saved if an earlier
        // step throws.
        ts.RootFolder.RegisterTaskDefinition(taskName, task);
    }
}
