/*
 * Small async building blocks for the VPN session: yield-first launching, phase deadlines driven
 * by a TimeProvider, a millisecond clock, and fan-in that rethrows a single cause. NetworkChanges
 * lets callers take Count, then await Since with that value; each Changed call bumps the count,
 * releases the current waiter and pushes a coalesced event into a one-slot channel. DnsMessage
 * frames single A-record queries behind a two-byte big-endian length, reads such framed replies
 * from a stream, and walks every reply section to match the id and collect IPv4 addresses.
 */
using System.Threading.Channels;

namespace MivoRa.Session.Vpn;

// Small helpers that make async lifetimes explicit.
public static class Async
{
    // Run async work after yielding, so none of it runs synchronously on the
    // caller's stack.
    public static async Task Launch(Func<Task> body)
    {
        await Task.Yield();
        await body();
    }

    public static async Task<T> Launch<T>(Func<Task<T>> body)
    {
        await Task.Yield();
        return await body();
    }

    // Caps how long one phase may take.  The body observes cancellation
    // through its own CancellationToken; nothing is abandoned in flight.
    public static async Task<(bool completed, T? value)> WithTimeout<T>(
        TimeProvider time,
        long ms,
        Func<CancellationToken, Task<T>> body,
        CancellationToken ct)
    {
        // A zero or negative budget reports not completed without invoking body at all.
        if (ms <= 0)
        {
            return (false, default);
        }
        using var bounded = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // The one-shot timer cancels the linked source, so body sees the deadline through its
        // token; disposing both on exit keeps a late fire from cancelling anything.
        using var timer = time.CreateTimer(
            static state => ((CancellationTokenSource)state!).Cancel(),
            bounded,
            TimeSpan.FromMilliseconds(ms),
            Timeout.InfiniteTimeSpan);
        // Only a cancellation caused by the deadline becomes (false, default); if the caller's
        // token was cancelled, the exception propagates, and any other exception from body always
        // propagates.
        try
        {
            var result = await body(bounded.Token);
            return (true, result);
        }
        catch (OperationCanceledException) when (bounded.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            return (false, default);
        }
    }

    public static async Task<bool> WithTimeout(
        TimeProvider time,
        long ms,
        Func<CancellationToken, Task> body,
        CancellationToken ct)
        => (await WithTimeout(time, ms, async current =>
        {
            // Adapts the void body to the generic overload; only the completed flag is returned.
            await body(current);
            return true;
        }, ct)).completed;

    // Monotonic millisecond clock.  The scale is applied in stages so the
    // product stays in range on a long-running device.
    public static long NowMs(this TimeProvider time)
    {
        // Splitting into whole seconds and remainder avoids multiplying the raw tick count by
        // 1000: with frequency 10,000,000 and 25,000,000 ticks, 2 * 1000 + 5,000,000 * 1000 /
        // 10,000,000 = 2500 ms.
        long ticks = time.GetTimestamp();
        long frequency = time.TimestampFrequency;
        return ticks / frequency * 1000
            + ticks % frequency * 1000 / frequency;
    }

    /// <summary>
    /// A non-positive delay returns a completed task immediately, even if ct is already cancelled.
    /// </summary>
    public static Task Delay(this TimeProvider time, long ms, CancellationToken ct)
        => ms > 0
            ? Task.Delay(TimeSpan.FromMilliseconds(ms), time, ct)
            : Task.CompletedTask;

    internal static async Task All(IEnumerable<Task> tasks)
    {
        var list = tasks.ToList();
        try
        {
            await Task.WhenAll(list);
        }
        catch
        {
            // Instead of the aggregate, the inner exception of the first failed or cancelled task
            // in input order is thrown; a cancelled task carries no Exception, so it yields a
            // fresh OperationCanceledException.
            var cause = list
                .First(t => t.IsFaulted || t.IsCanceled).Exception?.InnerException
                ?? new OperationCanceledException();
            throw cause;
        }
    }

    // CancellationTokenSource.Cancel throws ObjectDisposedException once the
    // source is disposed, tolerated here for teardown paths that cancel and
    // then dispose.
    internal static void Stop(this CancellationTokenSource cts)
    {
        try
        {
            cts.Cancel();
        }
        catch (ObjectDisposedException)
        {
        }
    }
}

// A change counter callers can wait on.  Callers snapshot a monotonically
// increasing count, then wait for a later Changed call.  Any change between
// snapshot and wait is observed immediately, and every wake up installs a
// fresh waiter.
public sealed class NetworkChanges
{
    private readonly Lock gate = new();
    /// <summary>
    /// Only ever incremented, under gate; callers compare their snapshot against it.
    /// </summary>
    private long count;
    /// <summary>
    /// Replaced on every Changed, so each waiter task is completed once.
    /// </summary>
    private TaskCompletionSource next = new();

    // Bounded to one pending event; the oldest pending one is dropped.
    public Channel<bool> Events { get; } = Channel.CreateBounded<bool>(
        new BoundedChannelOptions(1) { FullMode = BoundedChannelFullMode.DropOldest });

    public long Count
    {
        get { lock (gate) return count; }
    }

    public void Changed()
    {
        TaskCompletionSource previous;
        lock (gate)
        {
            count += 1;
            previous = next;
            next = new TaskCompletionSource();
        }
        // The old waiter is completed after the lock is released, so continuations that run
        // synchronously on SetResult never run while gate is held; TryWrite never blocks, and
        // rapid changes collapse into one pending event.
        previous.SetResult();
        Events.Writer.TryWrite(true);
    }

    public async Task Since(long seen, CancellationToken ct)
    {
        while (true)
        {
            Task wait;
            lock (gate)
            {
                // Reading count and capturing the waiter under one lock means a change made before
                // this check returns at once, and one made after it completes the captured task;
                // cancellation surfaces as OperationCanceledException from WaitAsync.
                if (count != seen)
                {
                    return;
                }
                wait = next.Task;
            }
            await wait.WaitAsync(ct);
        }
    }
}

// Builds length-prefixed DNS A queries and reads and scans their answers.
public static class DnsMessage
{
    private const int Header = 12;
    public const int MaxLength = 4096;

    public static byte[] Query(string host, int id)
    {
        string name = host.EndsWith('.')
            ? host[..^1]
            : host;
        string[] labels = name.Split('.');
        // Each label must be 1 to 63 printable ASCII characters other than space, so an empty
        // host, a doubled dot or a non-ASCII character makes the method return null.
        if (labels.Any(static label => label.Length == 0 || label.Length > 63 || label.Any(static c => c < '!' || c > '~')))
        {
            return null!;
        }
        var message = new List<byte>();
        void Write16(int value)
        {
            message.Add((byte)(value >> 8));
            message.Add((byte)value);
        }
        // Header words: id, flags 0x0100 (recursion desired), one question and no answer,
        // authority or additional records; Write16 keeps only the low 16 bits of id.
        int[] header = [id, 0x0100, 1, 0, 0, 0];
        foreach (int value in header)
        {
            Write16(value);
        }
        foreach (string label in labels)
        {
            message.Add((byte)label.Length);
            message.AddRange(label.Select(static c => (byte)c));
        }
        message.Add(0);
        // Question type 1 (A), then class 1 (IN).
        Write16(1);
        Write16(1);
        // payload is the encoded name alone: for "example.com" it is 1+7+1+3+1 = 13, the message
        // is 12+13+4 = 29 bytes, and the framed result is 31 bytes starting 0x00 0x1D.
        int payload = message.Count - Header - 4;
        if (payload > 0xff)
        {
            return null!;
        }
        var framed = new byte[2 + message.Count];
        framed[0] = (byte)(message.Count >> 8);
        framed[1] = (byte)message.Count;
        var messageBytes = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(message);
        messageBytes.CopyTo(framed.AsSpan(2, messageBytes.Length));
        return framed;
    }

    public static async Task<byte[]?> Read(Stream input, CancellationToken ct)
    {
        var prefix = new byte[2];
        if (!await ReadFully(input, prefix, ct))
        {
            return null;
        }
        int length = (prefix[0] << 8) | prefix[1];
        // Lengths shorter than a bare header or above MaxLength are rejected before allocating; a
        // stream ending early also yields null.
        if (length < Header || length > MaxLength)
        {
            return null;
        }
        var message = new byte[length];
        return await ReadFully(input, message, ct) ? message : null;
    }

    private static async Task<bool> ReadFully(Stream input, byte[] buffer, CancellationToken ct)
    {
        int at = 0;
        while (at < buffer.Length)
        {
            int read = await input.ReadAsync(buffer.AsMemory(at), ct);
            // Zero bytes read means end of stream, so a partly filled buffer reports false.
            if (read <= 0)
            {
                return false;
            }
            at += read;
        }
        return true;
    }

    /// <summary>
    /// True for any well-formed reply with the matching id, even one carrying no A records.
    /// </summary>
    public static bool Answers(byte[] message, int id)
        => Scan(message, id) is not null;

    public static byte[]? FirstA(byte[] message, int id)
        => Scan(message, id)?.FirstOrDefault();

    private static List<byte[]>? Scan(byte[] message, int id)
    {
        if (message.Length < Header)
        {
            return null;
        }
        int U16(int i) => (message[i] << 8) | message[i + 1];
        // The id must match and the top flag bit, marking a response, must be set.
        if (U16(0) != id || (message[2] & 0x80) == 0)
        {
            return null;
        }
        int at = Header;
        bool SkipName()
        {
            while (at < message.Length)
            {
                byte length = message[at];
                if (length == 0)
                {
                    at += 1;
                    return true;
                }
                // Two high bits set marks a two-byte compression pointer that ends the name; its
                // target is not followed, and the 01 and 10 prefixes are rejected.
                if ((length & 0xc0) == 0xc0)
                {
                    at += 2;
                    return at <= message.Length;
                }
                if ((length & 0xc0) != 0)
                {
                    return false;
                }
                at += 1 + length;
            }
            return false;
        }
        for (int questions = U16(4); questions > 0; questions--)
        {
            if (!SkipName())
            {
                return null;
            }
            // Skips the question's type and class.
            at += 4;
        }
        var addresses = new List<byte[]>();
        int answers = U16(6);
        // All three record sections are walked so the final bounds check covers the whole message,
        // but addresses come only from the answer section.
        int sections = answers + U16(8) + U16(10);
        for (int section = 0; section < sections; section++)
        {
            if (!SkipName() || at + 10 > message.Length)
            {
                return null;
            }
            // Each record has 10 fixed bytes after its name: type, class, a four-byte TTL and the
            // data length.
            int type = U16(at), klass = U16(at + 2), rdLength = U16(at + 8);
            // Only class IN A records with exactly four data bytes are collected, in order.
            if (section < answers && type == 1 && klass == 1 && rdLength == 4 && at + 14 <= message.Length)
            {
                addresses.Add(message[(at + 10)..(at + 14)]);
            }
            at += 10 + rdLength;
        }
        // Data running past the end of the message invalidates the whole reply.
        return at <= message.Length ? addresses : null;
    }
}
