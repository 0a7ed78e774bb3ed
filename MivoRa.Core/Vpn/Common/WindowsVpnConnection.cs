/*
 * Runs at most one tunnel session at a time and reports its states to any number of observers. An
 * injected factory builds each session and hands it a callback, which feeds Publish. Publish turns
 * phases into VpnState values and writes them to every observer channel, but only while that
 * session is still _current. All reads and writes of _current and _observers happen under _gate.
 * Network change events are folded into one pending signal, and a background loop started by the
 * constructor forwards each one to the current session. Dispose stops both the watcher and that
 * loop.
 */
using MivoRa.Common.Core.Networking;
using MivoRa.Session;
using MivoRa.Session.Vpn;
using MivoRa.Tunnel.Windows;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Channels;

using Lock = System.Threading.Lock;

namespace MivoRa.Vpn.Common;

public sealed class WindowsVpnConnection : IVpnConnection, IDisposable
{
    public delegate TunnelSession SessionFactory(TunnelRequest request, Action<ConnectionPhase, TunnelEndReason?, string?> publish);

    private readonly SessionFactory _sessions;
    private readonly Action _unwatch;
    private TunnelSession? _current;
    private TunnelSession? _failed;
    private readonly Func<string, string?> _failureId;
    private readonly Lock _gate = new();
    private readonly List<Channel<VpnState>> _observers = [];
    /// <summary>
    /// A capacity of one with DropWrite turns a burst of network events into at most one pending
    /// signal.
    /// </summary>
    private readonly Channel<bool> _networkChanges = Channel.CreateBounded<bool>(new BoundedChannelOptions(1) { FullMode = BoundedChannelFullMode.DropWrite });

    /// <summary>
    /// Returns Zero when no session is current; otherwise the two counters are cast to ulong.
    /// </summary>
    public NetworkTraffic NetworkTraffic => _current is { Traffic: var (received, sent) } ? new NetworkTraffic((ulong)received, (ulong)sent) : NetworkTraffic.Zero;

    public WindowsVpnConnection(SessionFactory sessions, Func<Action, Action> watchNetwork, Func<string, string?>? failureId = null)
    {
        _sessions = sessions;
        _failureId = failureId ?? (static _ => null);
        // The watcher returns an unsubscribe action, which Dispose calls.
        _unwatch = watchNetwork(() => _networkChanges.Writer.TryWrite(true));
        _ = HandleNetworkChangesAsync();
    }

    public static Action SystemNetworkChanges(Action changed)
    {
        NetworkAddressChangedEventHandler onAddress = (_, _) => changed();
        NetworkAvailabilityChangedEventHandler onAvailability = (_, _) => changed();
        NetworkChange.NetworkAddressChanged += onAddress;
        NetworkChange.NetworkAvailabilityChanged += onAvailability;
        return () =>
        {
            NetworkChange.NetworkAddressChanged -= onAddress;
            NetworkChange.NetworkAvailabilityChanged -= onAvailability;
        };
    }

    public async Task<VpnState?> ConnectAsync(TunnelRequest request, CancellationToken cancellationToken)
    {
        // The exchange lets one caller take the earlier failed session and cancel its pending
        // failure report.
        Interlocked.Exchange(ref _failed, null)?.CancelFailureReport();

        TunnelSession? session = null;
        // The lambda captures the variable, so Publish gets the session once the factory has
        // returned it.
        session = _sessions(request, (phase, reason, _) => Publish(session!, request.Configuration, phase, reason));

        // The session is made current before connecting, so its early phase callbacks pass the
        // check in Publish.
        lock (_gate)
            _current = session;

        // A null result means the tunnel came up, and later states reach callers only through
        // observers.
        if (await session.ConnectAsync(cancellationToken) is not { } why)
            return null;

        lock (_gate)
        {
            // This clears _current only if no newer connect, disconnect or end state has already
            // replaced it.
            if (ReferenceEquals(_current, session))
                _current = null;
        }

        // This session is kept so the next ConnectAsync can cancel its failure report.
        _failed = session;
        return Ended(session, request.Configuration, why.Reason);
    }

    public async Task<VpnState?> DisconnectAsync()
    {
        TunnelSession? session;
        lock (_gate)
        {
            // Taking the session out under the lock makes Publish ignore it from now on and stops
            // network changes from reaching it.
            session = _current;
            _current = null;
        }

        if (session is null)
            return null;

        await session.StopAsync();
        return Ended(session, session.Configuration, TunnelEndReason.UserDisconnected);
    }

    public async IAsyncEnumerable<VpnState> ObserveStatesAsync([EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // Each observer gets its own unbounded channel, so Publish never waits while it holds the
        // lock.
        var states = Channel.CreateUnbounded<VpnState>();

        lock (_gate)
            _observers.Add(states);

        try
        {
            // These channels are never completed here, so the enumeration ends on cancellation or
            // when the consumer stops; both run the finally block.
            while (await states.Reader.WaitToReadAsync(cancellationToken))
                while (states.Reader.TryRead(out var state))
                    yield return state;
        }
        finally
        {
            lock (_gate)
                _observers.Remove(states);
        }
    }

    public void Dispose()
    {
        _unwatch();
        // Completing the writer makes WaitToReadAsync return false, which ends
        // HandleNetworkChangesAsync.
        _networkChanges.Writer.TryComplete();
    }

    private void Publish(TunnelSession session, TunnelConfiguration configuration, ConnectionPhase phase, TunnelEndReason? reason)
    {
        // A NotConnected phase that has an end reason gets the full end state with lease details;
        // any other phase gets its mapped status and error, plus the country code.
        var state = TunnelErrors.Status(phase) is VpnStatus.NotConnected && reason is { } ended
            ? Ended(session, configuration, ended)
            : new VpnState(TunnelErrors.Status(phase), reason is { } why ? TunnelErrors.Of(why) : VpnError.None, configuration.SessionId, configuration.CountryCode);

        lock (_gate)
        {
            // Events from a session that was replaced or disconnected are dropped.
            if (!ReferenceEquals(_current, session))
                return;

            if (state.Status is VpnStatus.NotConnected)
                _current = null;

            foreach (var observer in _observers)
                observer.Writer.TryWrite(state);
        }
    }

    private VpnState Ended(TunnelSession session, TunnelConfiguration configuration, TunnelEndReason reason)
        => EndState(configuration.SessionId, reason, session.EverConnected, session.Furthest, session.StartResult, _failureId(configuration.SessionId), session.LeaseEnd, session.EgressUnanswered);

    public static VpnState EndState(string sessionId, TunnelEndReason reason, bool connected, Observation? furthest, string? startResult, string? failureId, DateTimeOffset leaseEnd, int egressUnanswered = 0)
    {
        var error = TunnelErrors.Of(reason, egressUnanswered);
        // A reason that does not release the lease yields a bare state with no end, failure or
        // lease time.
        if (!TunnelEndPolicy.ReleasesLease(reason))
            return new VpnState(VpnStatus.NotConnected, error, sessionId, null);

        var end = TunnelEndPolicy.ClientEnd(connected, reason, furthest, failureId, startResult);

        return new VpnState(VpnStatus.NotConnected, error, sessionId, null, end?.End, end?.Failure, leaseEnd);
    }

    private async Task HandleNetworkChangesAsync()
    {
        while (await _networkChanges.Reader.WaitToReadAsync())
        {
            // The one pending signal is taken off, so a change that arrives during
            // NetworkChangedAsync causes exactly one more pass.
            _networkChanges.Reader.TryRead(out _);
            TunnelSession? session;
            lock (_gate)
                session = _current;

            try
            {
                if (session is not null)
                    await session.NetworkChangedAsync();
            }
            catch (OperationCanceledException) { }
        }
    }

}
