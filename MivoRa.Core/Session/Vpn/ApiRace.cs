using System.Threading.Channels;

namespace MivoRa.Session.Vpn;

/// <summary>
/// Races one operation across several control-plane inputs, Happy
/// Eyeballs style. An input that fails to answer is the normal case,
/// not the exception, and must never take the tunnel down with it.
/// </summary>
public static class ApiRace
{
    /// <summary>The answer from the first input to answer, or null when
    /// none did.</summary>
    public static async Task<T> First<TIn, T>(
        IReadOnlyList<TIn> inputs, long attemptMs, long staggerMs, TimeProvider time,
        Func<TIn, CancellationToken, Task<T>> attempt, CancellationToken ct)
        where T : class
    {
        var finished = Channel.CreateUnbounded<Finished<T>>();
        using var jobs = CancellationTokenSource.CreateLinkedTokenSource(ct);
        var started = new List<Task>();
        var next = 0;
        var pending = 0;
        try
        {
            if (inputs.Count > 0)
            {
                Launch();
            }

            // Nothing in flight means nothing is left to start either:
            // the answers are all in, and none of them was one.
            while (pending > 0)
            {
                Finished<T>? f;

                // While inputs remain, wait at most one stagger for an
                // answer: a healthy answer costs nothing and a dead one
                // costs one stagger, not one full attempt timeout.
                if (next < inputs.Count)
                {
                    // A timeout here means no answer within one stagger, not a failure; the next
                    // input starts and earlier ones keep running.
                    var (won, early) = await Async.WithTimeout(
                        time, staggerMs, async c => await finished.Reader.ReadAsync(c), ct);
                    f = won ? early : null;
                }
                else
                {
                    // Once every input is started, wait without limit: each attempt ends within
                    // attemptMs or by cancellation.
                    f = await finished.Reader.ReadAsync(ct);
                }

                if (f is not null)
                {
                    pending--;
                    if (f.Error is not null)
                    {
                        // An attempt that threw ends the whole race, even when other inputs are
                        // still running.
                        throw f.Error;
                    }

                    if (f.Answer is not null)
                    {
                        return f.Answer;
                    }
                }

                // Declined or still waiting: that is not an answer.
                // Move to the next input.
                if (next < inputs.Count)
                {
                    Launch();
                }
            }

            // Every input declined or timed out; the caller gets null in spite of the non-nullable
            // T.
            return null!;
        }
        finally
        {
            // The losers must not outlive the race. Their answers - and
            // their exceptions - die here.
            Async.Stop(jobs);
            foreach (var t in started)
            {
                try
                {
                    await t;
                }
                catch
                {
                    // The loss, and expected.
                }
            }
        }

        void Launch()
        {
            var input = inputs[next++];
            pending++;
            started.Add(Async.Launch(async () =>
            {
                Finished<T> outcome;
                try
                {
                    var (won, answer) = await Async.WithTimeout(
                        time, attemptMs, c => attempt(input, c), jobs.Token);
                    // A timed-out attempt records a null answer, which the loop treats as declined
                    // rather than as an error.
                    outcome = new Finished<T>(won ? answer : default, null);
                }
                catch (OperationCanceledException) when (jobs.IsCancellationRequested)
                {
                    // Lost the race: expected, and must not count as
                    // this input's answer or failure.
                    return;
                }
                catch (Exception e)
                {
                    outcome = new Finished<T>(default, e);
                }

                // The channel is unbounded, so the write cannot fail for lack of room and never
                // blocks.
                finished.Writer.TryWrite(outcome);
            }));
        }
    }

    /// <summary>One attempt's outcome: an answer, or a failure to be
    /// able to answer. Neither - a declined or timed-out attempt - is a
    /// third value, not an error.</summary>
    private sealed record Finished<T>(T? Answer, Exception? Error);
}

/// <summary>
/// An HTTPS exchange that produced no response within the attempt time,
/// after the transport may already have carried content bytes. Carries
/// a TimeoutException as its inner exception.
/// </summary>
public sealed class ApiStall(long connectionBytes) : HttpRequestException(
    $"lease API produced no response for attempt time after {connectionBytes} contract-path connection byte(s)",
    new TimeoutException("lease attempt timed out"))
{
    public long ConnectionBytes { get; } = connectionBytes;
}
