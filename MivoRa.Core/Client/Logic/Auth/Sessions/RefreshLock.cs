using System.Diagnostics;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Client.Logic.Auth.Sessions;

/// <summary>
/// Right to refresh the session stored on this device — exclusive across every process of it,
/// because a token rotation commits on the server the moment the request is served: two processes
/// refreshing the same stored refresh token both hold what the other then rotates away.
///
/// The cross-process complement of the in-process lock inside the secret holder: that one decides
/// which caller refreshes <b>inside</b> one process; this one decides whether a <b>second</b>
/// process refreshes too. A non-cooperating process rotating this device's refresh token breaks
/// the exclusive property of this lock.
/// </summary>
public sealed class RefreshLock(string path, Action? waiting = null)
{
    /// <summary>
    /// Longest wait for another process's refresh before giving up with null.
    /// </summary>
    public static readonly TimeSpan Bound = TimeSpan.FromSeconds(35);

    private static readonly TimeSpan _poll = TimeSpan.FromMilliseconds(50);

    /// <summary>
    /// Takes the lock, held until the returned handle is disposed. <c>null</c> when the lock file
    /// cannot be made or held, or when the wait for another process lapses past <see cref="Bound"/>.
    /// </summary>
    public async Task<IDisposable?> AcquireAsync(CancellationToken cancellationToken)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return null;
        }

        var start = Stopwatch.GetTimestamp();
        var told = false;
        while (true)
        {
            try
            {
                // FileShare.None makes the open itself the lock. Any other opener gets an
                // IOException until this stream is disposed.
                return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException) when (Stopwatch.GetElapsedTime(start) < Bound)
            {
                // Another process holds it: tell the host — once — and wait.
                if (!told)
                {
                    told = true;
                    (waiting ?? Waiting)();
                }

                // Cancellation throws out of AcquireAsync rather than returning null.
                await Task.Delay(_poll, cancellationToken);
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                return null;
            }
        }
    }

    private static void Waiting() => Reporting.Breadcrumb(
        "token refresh waits for another app process's refresh", "auth");
}
