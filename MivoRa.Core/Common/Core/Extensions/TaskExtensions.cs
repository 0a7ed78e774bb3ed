namespace MivoRa.Common.Core.Extensions;

public static class TaskExtensions
{
    /// <summary>
    /// Lets a task run on without being awaited. Its failure is observed, so it neither goes
    /// unobserved nor takes the process down; the flows behind these tasks report their own failures.
    /// </summary>
    public static void FireAndForget(this Task task) =>
        task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
}
