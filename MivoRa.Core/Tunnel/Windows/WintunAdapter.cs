using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows;

/// Owns the Wintun device and its addresses while connected. The device is
/// created ahead of a connect where it can be, and created again when Windows
/// no longer lists it or has disabled it.
public sealed class WintunAdapter(IWintun wintun, IIpHelper ip, TimeProvider time, Action<string, bool> log)
{
    /// <summary>
    /// Fixed so that the create, the presence check and the DNS calls always name the same adapter.
    /// </summary>
    public static readonly Guid Id = new("5b2e8f43-9a71-4c1d-8e36-0f4d7a2c9b15");
    public static readonly IPAddress Address = IPAddress.Parse("198.18.0.1");
    public static readonly IPAddress Address6 = IPAddress.Parse("fd00:198:18::1");

    public const string Name = "MivoRa";
    public const int PrefixLength = 30;
    public const int PrefixLength6 = 64;
    public const int Metric = 1;

    /// The wait before the second background attempt; it doubles after each.
    public const long RetryFirstMs = 5000;
    /// <summary>
    /// With RetryFirstMs the background waits are 5, 10, 20 and 40 seconds: four waits between five
    /// attempts.
    /// </summary>
    public const int BackgroundAttempts = 5;

    /// How long a create that finds the name still taken after a replacement
    /// keeps trying, and how often.
    public const long GoneWaitMs = 10000;
    public const long GonePollMs = 250;

    private const int ErrorAlreadyExists = 183;
    private const int ErrorNotFound = 1168;

    /// Guards the device, the running attempt and what the last one left behind.
    private readonly Lock gate = new();

    /// The adapter that is up, or 0.
    public ulong Luid { get; private set; }
    private ulong device;

    /// <summary>
    /// The pass every caller shares, or null when none is running.
    /// </summary>
    private Task<bool>? attempt;
    private bool keeping;

    private string? failure;
    private long ended;
    /// <summary>
    /// Failures in a row; a success resets it.
    /// </summary>
    private int failed;
    /// <summary>
    /// Connects inside Device, counted so that Wanted sees them.
    /// </summary>
    private int waiting;

    /// The addresses put on the adapter, taken off again when it goes down.
    private readonly List<IPAddress> added = [];

    /// Starts creating the device in the background, ahead of a connect.
    public void Prepare()
    {
        using (gate.EnterScope())
        {
            // Nothing to do if a device exists or a background loop is already running.
            if (device != 0 || keeping) return;

            keeping = true;
        }

        _ = Keep();
    }

    public async Task Up(int mtu, IReadOnlyList<string> dnsServers, CancellationToken ct)
    {
        if (Luid != 0) throw new InvalidOperationException("adapter is already up");

        // Parsed first, so a malformed server fails before the adapter is touched.
        var dns = dnsServers.Select(IPAddress.Parse).ToList();

        // A device that Windows no longer lists is closed and created again
        // before anything is put on it.
        string? lost;
        using (gate.EnterScope())
            lost = device != 0 && !ip.Present(Id) ? Replace("adapter no longer listed") : null;

        while (true)
        {
            try
            {
                Luid = await Device(ct);
            }
            catch (InvalidOperationException ex) when (lost is not null)
            {
                throw new InvalidOperationException(lost + " and not created again: " + ex.Message, ex);
            }

            try
            {
                ip.AddAddress(Luid, Address, PrefixLength);
                // Each address is recorded right after it is added, so Strip deletes only what is
                // really there.
                added.Add(Address);
                ip.AddAddress(Luid, Address6, PrefixLength6);
                added.Add(Address6);

                ip.SetInterface(Luid, AddressFamily.InterNetwork, mtu, Metric);
                ip.SetInterface(Luid, AddressFamily.InterNetworkV6, mtu, Metric);

                // After the addresses, so the resolver is set on an adapter
                // that already has them.
                ip.SetDns(Id, dns);
                return;
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == ErrorNotFound && lost is null)
            {
                // The device was disabled between the liveness check and this: its
                // handle reports every call as not found. Replace it once and start
                // over; a second time is a real failure.
                added.Clear();
                // Reset before retrying, so the catch-all below does not strip a handle that is
                // gone.
                Luid = 0;
                using (gate.EnterScope())
                    lost = Replace("adapter was disabled in Windows (" + ex.Message + ")");
            }
            catch
            {
                Down();
                throw;
            }
        }
    }

    public void Down()
    {
        // Does nothing when already down. The device stays open for the next Up.
        if (Luid == 0) return;

        var luid = Luid;
        Luid = 0;
        Strip(luid);
    }

    /// Closes the device so the next attempt can create it again, and marks
    /// that attempt as a replacement. Called under the gate.
    private string Replace(string why)
    {
        log(why + ": created again", false);
        wintun.Close();
        device = 0;
        // Read and cleared by the next pass, which then waits for the old adapter's name to free
        // up.
        replacing = true;
        return why;
    }

    private bool replacing;

    /// The device, or what the attempt it waited on left behind.
    ///
    /// A connect arriving while no attempt is running starts its own, rather than
    /// waiting out the timer between the background ones.
    private async Task<ulong> Device(CancellationToken ct)
    {
        Task<bool> wait;
        using (gate.EnterScope())
        {
            if (device != 0) return device;
            // Checked before counting as waiting, so a cancelled connect starts no pass.
            ct.ThrowIfCancellationRequested();

            ++waiting;
            wait = Begin();
        }

        try
        {
            // Cancelling ends only this wait. The pass runs on for the background loop or other
            // connects.
            await wait.WaitAsync(ct);
        }
        finally
        {
            // In finally so a cancelled wait is uncounted too.
            using (gate.EnterScope()) --waiting;
        }

        using (gate.EnterScope())
        {
            if (device == 0)
                throw new InvalidOperationException("adapter not created: " + failure);

            return device;
        }
    }

    /// Attempts until one succeeds, an adapter is there already, or the background
    /// attempts are spent.
    private async Task Keep()
    {
        try
        {
            var tried = 1;
            var wait = RetryFirstMs;

            while (true)
            {
                // May join a pass a connect started; that still counts as an attempt.
                if (await Begin()) return;
                if (tried == BackgroundAttempts)
                {
                    log($"adapter not created in {BackgroundAttempts} background attempts: a connect creates it", false);
                    return;
                }

                while (true)
                {
                    long left;
                    using (gate.EnterScope())
                    {
                        if (device != 0) return;
                        // Measured from the end of the last pass, whoever ran it. If ended is
                        // 100000 and wait is 5000, the next attempt is due at 105000.
                        left = ended + wait - time.NowMs();
                    }

                    if (left <= 0) break;

                    // The loop checks again after the delay because a connect's pass may have
                    // moved ended or created the device.
                    await Async.Delay(time, left, CancellationToken.None);
                }

                ++tried;
                wait *= 2;
            }
        }
        finally
        {
            // Cleared however the loop ends, so Prepare can start another.
            using (gate.EnterScope()) keeping = false;
        }
    }

    /// The attempt already running, or the one to start. Every attempt, however
    /// it was started, goes through here.
    private Task<bool> Begin()
    {
        using var _ = gate.EnterScope();
        // Under the gate, so concurrent callers get one pass, not two.
        return attempt ??= Attempt();
    }

    /// One pass. Every failure is recorded rather than thrown, for whoever is
    /// waiting on the pass to read.
    private async Task<bool> Attempt()
    {
        // Without the yield, a pass finishing synchronously would clear attempt before Begin
        // stored it. Begin would then keep returning that finished task.
        await Task.Yield();

        var began = time.NowMs();

        bool replaces;
        using (gate.EnterScope())
        {
            replaces = replacing;
            replacing = false;
        }

        var disabled = false;

        try
        {
            ulong created;
            while (true)
            {
                try
                {
                    created = await wintun.Create(Name, Id);
                    break;
                }
                catch (AdapterDisabledException ex) when (!disabled && Wanted())
                {
                    // Windows disabled the adapter while it was being created.
                    // Created again once; nobody has to connect again for it.
                    disabled = true;

                    log("adapter was disabled in Windows: created again (" + ex.Message + ")", false);
                }
                catch (Win32Exception ex) when (replaces && ex.NativeErrorCode == ErrorAlreadyExists
                    && time.NowMs() - began < GoneWaitMs)
                {
                    // The adapter that was closed may still be winding down and
                    // holding the name.
                    await Async.Delay(time, GonePollMs, CancellationToken.None);
                }
            }

            // A resolver left on the adapter from before is cleared.
            Clear(() => ip.SetDns(Id, []), "dns");

            int before;
            using (gate.EnterScope())
            {
                // All of the outcome is published under one lock; clearing attempt lets the next
                // Begin start a fresh pass.
                device = created;
                failure = null;

                before = failed;
                failed = 0;

                ended = time.NowMs();
                attempt = null;
            }

            log($"adapter created in {time.NowMs() - began} ms{(before > 0 ? $" after {before} failed attempts" : "")}", false);
            return true;
        }
        catch (Exception ex)
        {
            var why = disabled ? "disabled in Windows; the create after that failed: " + ex.Message : ex.Message;

            int attempts;
            using (gate.EnterScope())
            {
                failure = why;
                // Counts failures in a row, so the first is the one logged as an alarm.
                attempts = ++failed;
                ended = time.NowMs();
                attempt = null;
            }

            // Only the first failure in a row is an alarm.
            log($"adapter not created ({time.NowMs() - began} ms, attempt {attempts}): {why}", attempts == 1);
            return false;
        }
    }

    /// Each setting is cleared on its own, so one failure does not leave the
    /// others behind.
    private void Strip(ulong luid)
    {
        // Take the addresses off, or the stack keeps answering for an address
        // that is no longer ours.
        foreach (var address in added)
            Clear(() => ip.DeleteAddress(luid, address), "address");

        added.Clear();

        Clear(() => ip.SetDns(Id, []), "dns");
    }

    private void Clear(Action call, string what)
    {
        try
        {
            call();
        }
        catch (Exception ex)
        {
            log($"adapter {what} not cleared: {ex.Message}", true);
        }
    }

    /// Whether an attempt should keep going: the background keep or a connect
    /// is waiting on it.
    private bool Wanted()
    {
        using var _ = gate.EnterScope();
        return keeping || waiting > 0;
    }
}
