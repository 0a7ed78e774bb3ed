using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

using MivoRa.Observability;
using MivoRa.Update.Contracts;

namespace MivoRa.Update.Files.Downloadable;

public class DownloadableFile : IDownloadableFile
{
    public const string PartialSuffix = ".partial";
    public const string ValidatorSuffix = ".validator";

    private readonly Func<HttpMessageHandler> _handlers;
    private readonly TimeProvider _time;
    private readonly FailureSeries _failures;

    public DownloadableFile(Func<HttpMessageHandler> handlers, TimeProvider time, FailureSeries? failures = null)
    {
        _handlers = handlers;
        _time = time;
        // One permit: two downloads through the same instance would share the same partial file,
        // so they run one after the other.
        _one = new SemaphoreSlim(1, 1);
        _failures = failures ?? FailureSeries.Reporting("update.download");
    }

    private readonly SemaphoreSlim _one;

    /// <summary>
    /// Downloads the file into <paramref name="filename"/>, resuming from a partial file an earlier attempt left behind.
    /// </summary>
    /// <remarks>
    /// A retryable network failure is retried, with a pause that grows while the attempts gain nothing.
    /// The partial file is kept between runs: a restart continues it, asking only for the missing piece, and a file that has changed under it
    /// (a new 200 OK, or a different validator) is started again rather than patched.
    /// </remarks>
    public async Task<HttpValidator?> Download(
        string url,
        string filename,
        long size,
        HttpValidator? refused,
        CancellationToken cancellationToken
    )
    {
        // Cancellation while waiting for the permit throws before anything is acquired, so the
        // finally below never releases a permit not held.
        await _one.WaitAsync(cancellationToken);
        try
        {
            return await DownloadAlone(url, filename, size, refused, cancellationToken);
        }
        finally
        {
            _one.Release();
        }
    }

    private async Task<HttpValidator?> DownloadAlone(
        string url,
        string filename,
        long size,
        HttpValidator? refused,
        CancellationToken cancellationToken
    )
    {
        string partial = filename + PartialSuffix;

        /* Stale: the real target is written on top. */
        File.Delete(filename);
        // Only the missing bytes are asked for: with a 100 MB size and 40 MB already partial, 60
        // MB must be free.
        EnsureSpace(filename, size - Length(partial));

        long started = _time.GetTimestamp();
        // HighWater is the longest the partial file has been in this run; an attempt counts as
        // progress only when it passes that mark.
        Run run = new() { HighWater = Length(partial) };
        int idle = 0;
        int attempt = 1;
        while (true)
        {
            try
            {
                (long received, HttpValidator? answered) = await Attempt(
                    url,
                    partial,
                    size,
                    refused,
                    run,
                    attempt,
                    started,
                    cancellationToken
                );
                // The rename happens only after a full attempt, so the target never holds a
                // half-written file.
                File.Move(partial, filename, overwrite: true);
                File.Delete(partial + ValidatorSuffix);

                _failures.Recovered(
                    UpdateHttp.Details(attempt, received, size, false, null, _time.GetElapsedTime(started))
                );
                return answered;
            }
            catch (UpdateNetworkFailure failure) when (failure.Retryable && !cancellationToken.IsCancellationRequested)
            {
                _failures.Failed(failure, "update.download", failure.Result);

                long now = Length(partial);
                // After a reset the partial file was restarted, so a larger length than before it
                // is not progress on the same copy.
                bool gained = !run.Reset && now > run.HighWater;
                // A reset lowers the mark to the new length; otherwise it never falls, so a
                // discarded partial file does not look like progress later.
                run.HighWater = run.Reset ? now : Math.Max(run.HighWater, now);
                run.Reset = false;

                // Any gain resets the pause count, so a slow but moving download retries at once
                // and only stuck attempts wait longer.
                idle = gained ? 0 : idle + 1;
                if (idle > 0)
                {
                    /* A pause that grows with the attempts that gained nothing, so a network being worked on is not hammered. */
                    await Task.Delay(UpdateHttp.Backoff(idle), _time, cancellationToken);
                }
            }

            // Non-retryable failures and cancellation leave the loop as exceptions; only retryable
            // network failures come back here.
            attempt++;
        }
    }

    /// <summary>
    /// One attempt: from the bytes the partial file holds on, at most to the end of the manifest's size.
    /// </summary>
    /// <returns>The bytes of the file itself, and the validator of the copy they are part of.</returns>
    private async Task<(long Received, HttpValidator? Answered)> Attempt(
        string url,
        string partial,
        long size,
        HttpValidator? refused,
        Run run,
        int attempt,
        long started,
        CancellationToken cancellationToken
    )
    {
        string held = partial + ValidatorSuffix;
        long have = Length(partial);

        /* More than the manifest's size cannot be the file: start over. */
        if (have > size)
        {
            // Dropping the validator too keeps an old validator from being paired with a new file.
            Discard(partial);
            have = 0;
        }

        // The validator is read only for a non-empty partial file; an empty one starts from the
        // top and needs none.
        HttpValidator? validator = have > 0 ? HttpValidator.Load(held) : null;
        if (have == size)
        {
            /* The interrupted run had got it all but the rename: the thing to do now is the rename. */
            return (0, validator);
        }

        // A linked source lets the watchdog cut this attempt alone without cancelling the caller's
        // token.
        CancellationTokenSource cut = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        try
        {
            bool stalled = false;
            using ITimer watchdog = _time.CreateTimer(
                _ =>
                {
                    // Set before cancelling, so the catch below can tell a stall from the caller's
                    // own cancellation.
                    stalled = true;
                    try
                    {
                        cut.Cancel();
                    }
                    catch (ObjectDisposedException) { }
                },
                null,
                UpdateHttp.StallBound,
                Timeout.InfiniteTimeSpan
            );
            // Re-armed after headers and after each chunk: StallBound limits the gap between
            // bytes, not the whole download.
            void KeepAlive() => watchdog.Change(UpdateHttp.StallBound, Timeout.InfiniteTimeSpan);

            long received = 0;
            int? status = null;
            bool resumed = false;

            /* Every failure of this attempt comes out as one, with what was received so far, retryable or not. */
            UpdateNetworkFailure Break(string result, string message, bool retryable, Exception? cause = null)
            {
                TimeSpan took = _time.GetElapsedTime(started);
                long reached = have + received;
                return new UpdateNetworkFailure(
                    $"The installer {Path.GetFileName(url)}: {message} after {reached} of {size} bytes "
                        + $"(attempt {attempt}{(resumed ? $", resumed at {have}" : "")}, {received} bytes this attempt, "
                        + $"HTTP {status?.ToString() ?? "none"}, {took.TotalSeconds:0} s).",
                    "installer",
                    result,
                    UpdateHttp.Details(attempt, reached, size, resumed, status, took),
                    cause
                )
                {
                    Retryable = retryable,
                };
            }

            try
            {
                using HttpRequestMessage request = new(HttpMethod.Get, url);
                if (have > 0)
                {
                    request.Headers.Range = new RangeHeaderValue(have, null);
                    if (validator is not null)
                    {
                        // If-Range makes the server send the whole file with 200 instead of 206
                        // when its copy no longer matches this validator.
                        request.Headers.TryAddWithoutValidation("If-Range", validator.IfRange);
                    }
                }

                using HttpMessageInvoker via = new(_handlers());
                using HttpResponseMessage response = await via.SendAsync(request, cut.Token);
                status = (int)response.StatusCode;
                KeepAlive();
                HttpValidator? answered = HttpValidator.Of(response);

                // Checked before any byte is written, so a copy known to fail the hash is neither
                // downloaded nor left partly on disk.
                if (refused is not null && answered is not null && answered.SameAs(refused) == true)
                {
                    Discard(partial);
                    throw new AppUpdateException(
                        $"The installer {Path.GetFileName(url)} is the file that did not match the manifest's SHA-256 ({answered.IfRange}): "
                            + $"not downloaded again until the manifest or the file changes."
                    )
                    {
                        Kind = "sha256_mismatch_known",
                    };
                }

                /* 206 for the missing bytes: onwards. A range that does not fit, or another copy: the partial file is discarded. */
                if (response.StatusCode == HttpStatusCode.PartialContent && have > 0)
                {
                    ContentRangeHeaderValue? range = response.Content.Headers.ContentRange;
                    bool? same =
                        validator is not null && answered is not null ? answered.SameAs(validator) : null;
                    if (
                        range is null
                        || range.From != have
                        || range.Length != size
                        || same == false
                    )
                    {
                        /* A validator that says it is not the copy this is part of: discard, restart on the next attempt. */
                        if (same == false)
                        {
                            run.Reset = true;
                        }

                        Discard(partial);
                        throw Break(
                            "range_mismatch",
                            $"the server answered the range {range} ({answered?.IfRange}) for {have}- ({validator?.IfRange})",
                            retryable: true
                        );
                    }

                    resumed = true;
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    /* No range (the first attempt), or refused: back to the top, and onwards from there. */
                    if (validator is not null && answered is not null && answered.SameAs(validator) == false)
                    {
                        run.Reset = true;
                    }

                    // A 200 carries the whole file, so writing starts over even if a partial file
                    // existed.
                    have = 0;
                    // A response without a Content-Length passes here; the byte count in the read
                    // loop still bounds it.
                    if (response.Content.Headers.ContentLength is { } length && length != size)
                    {
                        throw Break(
                            "size",
                            $"the server's file is {length} bytes, the manifest's {size}",
                            retryable: false
                        );
                    }
                }
                else
                {
                    /* 416: the range says nothing is left — but the partial file did not reach the end a moment ago. */
                    if (response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                    {
                        Discard(partial);
                        throw Break("http_416", "the server refused the range", retryable: true);
                    }

                    throw Break(
                        $"http_{(int)status}",
                        $"HTTP {status}",
                        retryable: UpdateHttp.RetryableStatus((int)status)
                    );
                }

                // Create truncates any old partial bytes; Append continues after the have bytes
                // the 206 began at.
                await using FileStream write = new(
                    partial,
                    have == 0 ? FileMode.Create : FileMode.Append,
                    FileAccess.Write,
                    FileShare.None,
                    131072,
                    useAsync: true
                );

                /* A file started from the top keeps the validator the answer named, or none. */
                if (have == 0)
                {
                    if (answered is not null)
                    {
                        answered.Save(held);
                    }
                    else
                    {
                        File.Delete(held);
                    }
                }

                await using Stream read = await response.Content.ReadAsStreamAsync(cut.Token);
                byte[] buffer = new byte[131072];
                while (true)
                {
                    int count = await read.ReadAsync(buffer, cut.Token);
                    if (count == 0)
                    {
                        break;
                    }

                    /* A server that sends more than the manifest's size is not retried. */
                    if (have + received + count > size)
                    {
                        throw Break("size", "the server sent more than the manifest's size", retryable: false);
                    }

                    await write.WriteAsync(buffer.AsMemory(0, count), cut.Token);
                    received += count;
                    KeepAlive();
                }

                if (have + received < size)
                {
                    throw Break("ended", "the response ended early", retryable: true);
                }

                // On a resume the saved validator names the copy all bytes belong to; the answer
                // may name none.
                return (received, resumed ? (validator ?? answered) : answered);
            }
            catch (Exception thrown) when (stalled && !cancellationToken.IsCancellationRequested
                && (thrown is OperationCanceledException || UpdateHttp.IsNetwork(thrown)))
            {
                throw Break("stall", $"no byte for {UpdateHttp.StallBound.TotalSeconds:0} s", retryable: true, thrown);
            }
            catch (Exception thrown) when (thrown is not UpdateNetworkFailure
                && UpdateHttp.IsNetwork(thrown) && !cancellationToken.IsCancellationRequested)
            {
                throw Break(UpdateHttp.Classify(thrown), thrown.Message, retryable: true, thrown);
            }
        }
        finally
        {
            cut.Dispose();
        }
    }

    private static long Length(string path)
    {
        FileInfo? file = new(path);
        return file.Exists ? file.Length : 0;
    }

    static void Discard(string partial)
    {
        File.Delete(partial);
        File.Delete(partial + ValidatorSuffix);
    }

    /// <summary>
    /// Fails early when the drive lacks the space the rest of the file needs; a drive that cannot be queried is not checked.
    /// </summary>
    static void EnsureSpace(string filename, long needed)
    {
        long available;
        try
        {
            // The root of the full path is queried, since DriveInfo needs a drive or mount root,
            // not a file path.
            available = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(filename))!).AvailableFreeSpace;
        }
        catch (Exception caught) when (caught is ArgumentException or IOException or UnauthorizedAccessException)
        {
            return;
        }

        if (available < needed)
        {
            throw new AppUpdateException($"Not enough disk space for the update: {needed} bytes needed, {available} free.")
            {
                Kind = "disk_space",
            };
        }
    }

    /// <summary>
    /// State shared by the attempts of one run: Reset marks that the partial file was restarted for
    /// a different copy.
    /// </summary>
    private sealed class Run
    {
        public long HighWater;
        public bool Reset;
    }
}

/// <param name="ETag">The entity tag, the validator of preference — it names the exact copy.</param>
/// <param name="LastModified">The date it was last modified, for the copies that answer no entity tag.</param>
public sealed record HttpValidator(
    [property: JsonPropertyName("etag")] string? ETag,
    [property: JsonPropertyName("last_modified")] string? LastModified
)
{
    /// <summary>
    /// The validator a response names, or nothing at all where the server names none.
    /// </summary>
    public static HttpValidator? Of(HttpResponseMessage response)
    {
        /* A weak validator ("W/…") names a freshness, not the copy itself: it cannot tell one partial file from another. */
        string? entity = response.Headers.ETag is { IsWeak: false } tag ? tag.ToString() : null;
        string? modified =
            response.Content.Headers.LastModified is { } date ? date.ToString("R") : null;
        return entity is null && modified is null ? null : new HttpValidator(entity, modified);
    }

    /// <summary>
    /// The validator to name in <c>If-Range</c>.
    /// </summary>
    public string? IfRange => ETag ?? LastModified;

    /// <summary>
    /// Whether two validators name the same copy; null where they share no field to compare.
    /// </summary>
    public bool? SameAs(HttpValidator other)
    {
        bool known = false;
        if (ETag is not null && other.ETag is not null)
        {
            // Any field that both sides have and that differs settles it as a different copy, even
            // when the other field matches.
            if (ETag != other.ETag)
            {
                return false;
            }

            known = true;
        }

        if (LastModified is not null && other.LastModified is not null)
        {
            if (LastModified != other.LastModified)
            {
                return false;
            }

            known = true;
        }

        // Null rather than false: two validators naming different kinds of field say nothing about
        // each other.
        return known ? true : null;
    }

    /// <summary>
    /// The validator saved beside a partial file; null where there is none, it cannot be read, or it names nothing.
    /// </summary>
    public static HttpValidator? Load(string path)
    {
        try
        {
            HttpValidator? read =
                File.Exists(path)
                    ? JsonSerializer.Deserialize<HttpValidator>(File.ReadAllText(path))
                    : null;
            // A file with neither field would make IfRange null, so it is treated as no validator.
            return read is null || (read.ETag is null && read.LastModified is null) ? null : read;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public void Save(string path) => File.WriteAllText(path, JsonSerializer.Serialize(this));
}
