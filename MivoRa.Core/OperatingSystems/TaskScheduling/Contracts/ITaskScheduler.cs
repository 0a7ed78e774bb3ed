namespace MivoRa.OperatingSystems.TaskScheduling.Contracts;

public interface ITaskScheduler
{
    /// <summary>
    /// Registers a task that starts <paramref name="exePath"/> with <paramref name="args"/> at boot;
    /// false where it could not be registered.
    /// </summary>
    bool Create(string taskName, string exePath, string args);
}
