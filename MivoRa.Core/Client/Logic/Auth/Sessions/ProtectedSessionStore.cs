using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Configurations.Contracts;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.AppLogs;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Client.Logic.Auth.Sessions;

/// <summary>
/// Persists the session envelope in the configured storage folder via Windows DPAPI, scoped to
/// the current Windows user — readable only by processes running as that user.
/// </summary>
public partial class ProtectedSessionStore : ISessionStore
{
    private const string FILE_NAME = "Session.dat";

    private const int Tries = 10;

    /// <summary>
    /// HRESULTs for the IOException and UnauthorizedAccessException cases that Shared treats as
    /// momentary contention.
    /// </summary>
    private const int SharingViolation = unchecked((int)0x80070020);
    private const int LockViolation = unchecked((int)0x80070021);
    private const int AccessDenied = unchecked((int)0x80070005);

    private static readonly TimeSpan StaleAfter = TimeSpan.FromMinutes(1);
    /// <summary>
    /// Fixed entropy. If it changes, every stored session becomes unreadable and the user must sign
    /// in again.
    /// </summary>
    private static readonly byte[] _entropy = System.Text.Encoding.UTF8.GetBytes("MivoRa.Session.v1");

    private readonly ILogger _logger;
    private readonly string _filePath;

    // Process-wide save-name sequence: any process that could save is an instance, hence a single
    // process, and the pid still keeps two instances' names apart.
    private static int _saves;

    private readonly Lock _file = new();
    private bool _swept;

    public ProtectedSessionStore(ILogger logger, IStaticConfiguration configuration)
    {
        _logger = logger;
        _filePath = Path.Combine(configuration.StorageFolder, FILE_NAME);
    }

    public StoredSession Load() => TryLoad(out var session) ? session : StoredSession.Empty;

    public bool TryLoad(out StoredSession session)
    {
        session = StoredSession.Empty;

        using (_file.EnterScope())
        {
            // A missing file counts as a successful read of an empty session, not as unreadable.
            if (!Exists(_filePath))
                return true;

            try
            {
                // Every save is a temporary-file-plus-move replace, so a reader's momentary
                // contention lasts for one whole replace, never a partial one. Held across the
                // whole read so a saver in this process cannot replace the file while it is read.
                var cipher = Shared(() => ReadFile(_filePath));
                var plain = Unprotect(cipher);

                // A literal "null" envelope reads back as Empty rather than null — the contract
                // is "no session" or a typed value, never "null".
                session = JsonSerializer.Deserialize<StoredSession>(plain) ?? StoredSession.Empty;
                return true;
            }
            catch (Exception exception) when (
                exception is CryptographicException or JsonException or IOException or UnauthorizedAccessException)
            {
                // A session that cannot be read is not "absent": it may hold this device's
                // refresh lineage.
                _logger.Error<AppLog>("The stored session could not be read; signing in again.", exception);
                // Returning false tells callers the file exists but cannot be read, which is
                // different from having no session.
                return false;
            }
        }
    }

    public void Save(StoredSession session)
    {
        var cipher = Protect(JsonSerializer.SerializeToUtf8Bytes(session));
        // Per process per name: any process that could save is an instance, hence a single
        // process, so an in-process sequence is unique — and the pid still keeps two instances'
        // names apart. Per-save rather than one shared name, against a sweeper reclaiming a
        // sibling's live temporary file.
        var temporaryPath = $"{_filePath}.{Environment.ProcessId}.{Interlocked.Increment(ref _saves)}.tmp";

        using var _ = _file.EnterScope();
        // Sweeping happens inside the file lock, so it cannot race this instance's own temporary
        // file.
        if (!_swept)
        {
            _swept = true;
            SweepStaleTemporaryFiles();
        }

        try
        {
            Shared(() =>
            {
                WriteFile(temporaryPath, cipher);
                // Because of the move with overwrite, readers see either the old file or the new
                // one, never a partial write.
                MoveFile(temporaryPath, _filePath);
                return true;
            });
        }
        catch
        {
            // A replace that never completed must not orphan its temporary file.
            try { DeleteFile(temporaryPath); }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException) { }
            // Rethrows so a failed save reaches the caller. LogoutAsync relies on this to stay
            // signed in.
            throw;
        }
    }

    /// <summary>
    /// Deletes the <c>.tmp</c> siblings an earlier run's save left behind when it died between the
    /// write and the move — done once per instance, on the first save, and only past
    /// <see cref="StaleAfter"/> of age, which any live save finishes under by far.
    /// </summary>
    private void SweepStaleTemporaryFiles()
    {
        try
        {
            foreach (var path in FilesLike(Path.GetDirectoryName(_filePath)!, $"{FILE_NAME}.*.tmp"))
            {
                // Past the age only: a live save finishes under StaleAfter by far, so nothing
                // live is deleted.
                if (UtcNow - WrittenAt(path) > StaleAfter)
                    DeleteFile(path);
            }
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            // The file survives, and the next launch retries.
            _logger.Warn<AppLog>("Temporary session files left by an earlier run could not be removed.", exception);
        }
    }

    // Every disk operation is a seam the suites drive below the filesystem.

    /// <summary>Whether the session file is present.</summary>
    protected virtual bool Exists(string path) => File.Exists(path);

    /// <summary>Reads the session file whole.</summary>
    protected virtual byte[] ReadFile(string path) => File.ReadAllBytes(path);

    /// <summary>Writes the temporary file, creating the storage folder first.</summary>
    protected virtual void WriteFile(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, bytes);
    }

    /// <summary>Moves the temporary file over the session file.</summary>
    protected virtual void MoveFile(string from, string to) => File.Move(from, to, overwrite: true);

    /// <summary>Deletes a file.</summary>
    protected virtual void DeleteFile(string path) => File.Delete(path);

    /// <summary>The storage folder's files matching a pattern; none, for a folder yet unmade.</summary>
    protected virtual IEnumerable<string> FilesLike(string directory, string pattern) =>
        Directory.Exists(directory) ? Directory.EnumerateFiles(directory, pattern) : [];

    /// <summary>When the file was last written, UTC.</summary>
    protected virtual DateTime WrittenAt(string path) => File.GetLastWriteTimeUtc(path);

    /// <summary>Now, UTC — a seam so the stale-age test is deterministic.</summary>
    protected virtual DateTime UtcNow => DateTime.UtcNow;

    /// <summary>Wraps a plaintext in DPAPI under the process-wide entropy.</summary>
    protected virtual byte[] Protect(byte[] plain) =>
        ProtectedData.Protect(plain, _entropy, DataProtectionScope.CurrentUser);

    /// <summary>Unwraps a DPAPI blob under the process-wide entropy.</summary>
    protected virtual byte[] Unprotect(byte[] cipher) =>
        ProtectedData.Unprotect(cipher, _entropy, DataProtectionScope.CurrentUser);

    // A seam so the retry suite need not spend real time per pause; production waits for real.

    /// <summary>Waits out one retry beat.</summary>
    protected virtual void Pause(TimeSpan wait) => Thread.Sleep(wait);
}
