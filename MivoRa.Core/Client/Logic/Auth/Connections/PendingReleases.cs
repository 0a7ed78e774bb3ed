using MivoRa.Observability;
using Sentry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace MivoRa.Client.Logic.Auth.Connections;

/// <summary>
/// A lease this client owes the server a release for, kept on disk so it can still be
/// delivered by a later run.
/// </summary>
/// <param name="KeepUntil">How long the release is worth keeping.</param>
/// <param name="End">The disconnect reason sent when the server is willing to take it.</param>
/// <param name="Failure">What the end records.</param>
public sealed record PendingRelease(
    DateTimeOffset KeepUntil, string? End = null, string? Failure = null);

/// <summary>
/// The receipts this client still owes, across launches. Each change is written to the file
/// right away, so a failed attempt leaves something to be delivered by the next run instead
/// of going unrecorded.
/// </summary>
public sealed class PendingReleases
{
    /// <summary>
    /// Null means receipts live only for this run; Write then returns without touching disk.
    /// </summary>
    private string? _path;
    private readonly Lock _gate;
    private readonly Dictionary<string, PendingRelease> _all;
    /// <remarks>
    /// Whether a write has failed since one last succeeded, so reporting states the
    /// condition once instead of once per change attempted: the file stops accepting
    /// receipts, which is exactly when something needs to see about it.
    /// </remarks>
    private bool _writeFailed;

    /// <param name="path">Where the receipts are kept; null keeps them in memory only.</param>
    public PendingReleases(string? path = null)
    {
        _path = path;
        _gate = new();
        _all = Read(_path);
    }

    /// <summary>The receipts still owed, keyed by session id.</summary>
    public IReadOnlyDictionary<string, PendingRelease> All()
    {
        // A copy is returned so callers can iterate while Put or Remove run on other threads.
        using var scope = _gate.EnterScope();
        return new Dictionary<string, PendingRelease>(_all);
    }

    /// <summary>Records a release before it is sent.</summary>
    public void Put(string sessionId, PendingRelease release)
    {
        using var scope = _gate.EnterScope();
        _all[sessionId] = release;
        Write();
    }

    /// <summary>Removes one once its release has reached the server.</summary>
    public void Remove(string sessionId)
    {
        using var scope = _gate.EnterScope();
        // The file is rewritten only when something was actually removed, so removing an unknown
        // id costs no write.
        if (_all.Remove(sessionId))
            Write();
    }

    /// <summary>
    /// Callers must hold _gate, since this serialises _all and updates _writeFailed.
    /// </summary>
    private void Write()
    {
        if (_path is null) return;
        // A receipt that cannot be written is lost at the end of this run, so the file
        // refusing becomes the thing to see about.
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            var tempPath = _path + ".tmp";
            // Writing to a temporary file and moving it over the real one means a crash mid-write
            // leaves the old file whole instead of a truncated one.
            File.WriteAllText(tempPath, JsonSerializer.Serialize(_all));
            File.Move(tempPath, _path, overwrite: true);
            _writeFailed = false;
        }
        // Reported at most once (until a write succeeds), so retried changes do not repeat
        // the same report.
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // A success in between resets the flag, so a later failure is reported again.
            if (!_writeFailed)
                Reporting.Report(ex, "lease.release", SentryLevel.Error);
            _writeFailed = true;
        }
    }

    /// <summary>
    /// A copy this client cannot read does not keep its receipts — but it is reported, not
    /// taken for a file that simply did not exist.
    /// </summary>
    private static Dictionary<string, PendingRelease> Read(string? path)
    {
        try
        {
            // A missing file and a file holding JSON null both start from an empty set without a
            // report.
            return path is not null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, PendingRelease>>(File.ReadAllText(path)) ?? []
                : [];
        }
        // Content that cannot be parsed is reported like a file that cannot be read.
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            // The unreadable file is not deleted, but the next successful Write replaces it with
            // the in-memory receipts only.
            Reporting.Report(ex, "lease.release", SentryLevel.Error);
            return [];
        }
    }
}
