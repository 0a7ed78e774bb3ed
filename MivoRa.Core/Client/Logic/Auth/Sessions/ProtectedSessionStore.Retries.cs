namespace MivoRa.Client.Logic.Auth.Sessions;

public partial class ProtectedSessionStore
{
    /// <summary>Between two tries of a file operation another process holds.</summary>
    private static readonly TimeSpan Beat = TimeSpan.FromMilliseconds(50);

    /// <summary>
    /// Runs a file operation, trying it again up to <see cref="Tries"/> times while another
    /// process holds the file (a sharing, lock or access violation); any other failure, or the
    /// last try's, goes to the caller.
    /// </summary>
    private T Shared<T>(Func<T> operation)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                return operation();
            }
            catch (Exception exception) when (attempt < Tries
                && exception is IOException or UnauthorizedAccessException
                && exception.HResult is SharingViolation or LockViolation or AccessDenied)
            {
                Pause(Beat);
            }
        }
    }
}
