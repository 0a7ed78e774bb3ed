using System.Net;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Observability;
using MivoRa.Session;
using ApiException = MivoRa.Client.Logic.Auth.Contracts.Models.ApiException;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;

namespace MivoRa.Client.Logic.Auth.Connections;

/// Instance per MivoRa.Client.UI.App
/// <summary>
/// Retries a record's DELETE until the harbor answers - a disconnect signed during login, an expired
/// lease, a killed process, a network blip and a 5xx all defer small work rather than break it.
/// A record leaves the pending table only once the harbor ANSWERS (a 2xx
/// record removal, or a 404 the lease timer already removed), at the record's lease end, or at
/// sign-out.
/// </summary>
public sealed class LeaseReleases : ILeaseReleases, IEventMessageReceiver<LoggedOutMessage>
{
    /// Wait after the first failed attempt: a few seconds, so a record whose signing overlapped a
    /// flapping connection is not retried a dozen times in the seconds right after it failed.
    public static readonly System.TimeSpan FirstWait = System.TimeSpan.FromSeconds(5L);

    /// The longest gap between attempts - five minutes, so a transient diagnostic does not recur in
    /// one session and a release the harbor never answers stops being retried within minutes.
    public static readonly System.TimeSpan LongestWait = System.TimeSpan.FromMinutes(5L);

    private readonly System.Threading.SemaphoreSlim _sending = new System.Threading.SemaphoreSlim(1, 1);

    private readonly System.Collections.Generic.HashSet<string> _settled = new System.Collections.Generic.HashSet<string>();

    private readonly System.Threading.Lock _timing = new System.Threading.Lock();

    private System.Threading.ITimer _timer;

    private System.TimeSpan _wait;

    private bool _stopped;

    private MivoRa.Client.Logic.Auth.Api.ApiClient _api;

    private MivoRa.Client.Logic.Auth.Sessions.ISessionStore _sessions;

    /// Drops where the caller had no live sign-in (its lease records dropped at sign-out).
    private System.Action<string, System.DateTimeOffset> _dropped;

    private PendingReleases _store;

    /// Wall time for keep-until and the retry timer; inject a fake in tests.
    private System.TimeProvider _time;

    /// Receives a record that outlived its lease still unanswered - the one case the harbor hung.
    private System.Action<string, System.DateTimeOffset> _reportUnanswered;

    public LeaseReleases(MivoRa.Client.Logic.Auth.Api.ApiClient api, MivoRa.Client.Logic.Auth.Sessions.ISessionStore sessions, PendingReleases store, System.TimeProvider time, System.Action<string, System.DateTimeOffset> reportUnanswered = null, System.Action<string, System.DateTimeOffset> dropped = null)
    {
        _api = api;
        _sessions = sessions;
        _store = store;
        _time = time;
        _reportUnanswered = reportUnanswered;
        _dropped = dropped;
        _wait = FirstWait;
    }

    public async System.Threading.Tasks.Task ReleaseAsync(string sessionId, System.DateTimeOffset? leaseEnd, ClientEnd end)
    {
        //a record still releasing after a fresh attach for the session would drop the new DELETE's
        //answer and end the held lease - the store is keyed by the harbor's answer, not by a local
        //record's job
        lock (_settled)
        {
            // A session settled once is never queued again in this instance, so a late release for
            // it adds nothing to the pending table.
            if (_settled.Contains(sessionId))
            {
                return;
            }
        }

        // The earlier record's end and failure are kept when the new call carries none, so a
        // repeated release does not erase what was already known.
        var existing = _store.All().GetValueOrDefault(sessionId);
        //the keep-until is the record's lease end, never extended; a
        //start-time end the caller could not parse falls back to the signing lease's own span
        _store.Put(sessionId, new PendingRelease(leaseEnd ?? _time.GetUtcNow() + ManifestEntries.MaxLease, end?.End ?? existing?.End, end?.Failure ?? existing?.Failure));
        lock (_settled)
        {
            // Checked again after the write: a settle that lands between the first check and the
            // Put would otherwise leave a record that is sent a second time.
            if (_settled.Contains(sessionId))
            {
                _store.Remove(sessionId);
                return;
            }
        }
        await RetryAsync();
    }

    public async System.Threading.Tasks.Task RetryAsync()
    {
        // Batches run one at a time; a timer tick, a network restore and a new release that
        // overlap wait here rather than sending the same record twice.
        await _sending.WaitAsync();
        try
        {
            //the sign-in truth is read once for the batch; a sign-out inside it settles every
            //remaining record (deferring to a restart that may never come would break the contract)
            var signedIn = !_sessions.TryLoad(out var saved) || saved.Tokens != null;
            foreach (var (id, release) in _store.All())
            {
                if (!signedIn)
                {
                    Drop(id, release);
                    continue;
                }
                //a record past its keep-until is never sent: the lease already ended it on the
                //harbor, so sending could only score an expected rejection
                //- report once at the elapse instead, where the harbor hung with the
                //lease still alive, and drop the record
                if (_time.GetUtcNow() >= release.KeepUntil)
                {
                    _store.Remove(id);
                    (_reportUnanswered ?? ReportUnanswered)(id, release.KeepUntil);
                    continue;
                }
                // A Kept record stays in the table untouched and is picked up by the next
                // scheduled pass.
                switch (await SendAsync(id, release))
                {
                    case Sent.Answered:
                        Settle(id);
                        break;
                    case Sent.SignedOut:
                        // Once one send shows the client is out, every remaining record in this
                        // batch is dropped without being sent.
                        signedIn = false;
                        Drop(id, release);
                        break;
                }
            }
            // Runs after every batch, including an empty one, so the timer always reflects what is
            // left in the table.
            Schedule();
        }
        finally
        {
            _sending.Release();
        }
    }

    private async System.Threading.Tasks.Task<Sent> SendAsync(string id, PendingRelease release)
    {
        try
        {
            // The attempt is not cancelled by Stop or sign-out; it runs to an answer or a
            // transport failure.
            await _api.DeleteConnectionAsync(id, ClientEnd.Of(release.End, release.Failure), System.Threading.CancellationToken.None);
            return Sent.Answered;
        }
        catch (ApiException e) when (e.Status == HttpStatusCode.TooManyRequests || (int)e.Status >= 500 || e.Code.Length == 0)
        {
            //a 429, a 5xx and any un-coded answer defer the small work - a proxy 200 with an empty
            //body is the same kind of failure as a 5xx
            Reporting.Breadcrumb($"lease release kept: {id}", "lease", 
                new System.Collections.Generic.Dictionary<string, string>()
                {
                    {
                        "status",
                        ((int)e.Status)
                        .ToString()
                    }
                }, Sentry.BreadcrumbLevel.Info);
            return Sent.Kept;
        }
        catch (ApiException e) when (e.Status is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden && _sessions.TryLoad(out var saved) && saved.Tokens == null)
        {
            //401/403 inside the signing lease is a sign-out racing the harbor restart: the logout
            //DELETE already ended the held lease, so the record settles once the client is out
            return Sent.SignedOut;
        }
        catch (ApiException)
        {
            //a 4xx is a settled harbor answer ("nothing of yours increased"): settle, un-reported -
            //reporting a 4xx would score the harbor's own contract answer as a client failure
            return Sent.Answered;
        }
        catch (System.Exception e) when (e is System.Net.Http.HttpRequestException or System.IO.IOException or System.OperationCanceledException or MivoRa.Session.Bootstrap.ManifestException)
        {
            //no answer at all - the permanent failure this exists for: kept and retried, the
            //contract's own words for "the ending stays lost"
            Reporting.Breadcrumb($"lease release kept: {id}", "lease", 
                new System.Collections.Generic.Dictionary<string, string>()
                {
                    {
                        "error",
                        (e.GetType().Name + ": " + e.Message)
                    }
                }, Sentry.BreadcrumbLevel.Info);
            return Sent.Kept;
        }
    }

    /// <summary>
    /// The id is marked settled before the record is removed, so a ReleaseAsync running at the same
    /// moment either sees the mark or has its record removed by its second check.
    /// </summary>
    private void Settle(string id)
    {
        lock (_settled)
        {
            _settled.Add(id);
        }
        _store.Remove(id);
    }

    private void Schedule()
    {
        var records = _store.All();
        var signedIn = !_sessions.TryLoad(out var saved) || saved.Tokens != null;
        lock (_timing)
        {
            // Only one timer is ever pending; each schedule replaces the previous one.
            _timer?.Dispose();
            _timer = null;
            if (_stopped || !signedIn || records.Count == 0)
            {
                // An empty, stopped or signed-out state resets the backoff so the next failure
                // starts again at the first wait.
                _wait = FirstWait;
                return;
            }
            // The timer never sleeps past the earliest keep-until, so an expired record is
            // reported and removed close to its lease end rather than up to a full wait later.
            var until = System.Linq.Enumerable.Min(records.Values, r => r.KeepUntil) - _time.GetUtcNow();
            var due = until < _wait
                ? until
                : _wait;
            // The wait doubles after each pass up to the longest wait: 5s, 10s, 20s, 40s, 80s,
            // 160s, then 300s from there on.
            _wait = _wait * 2.0 < LongestWait
                ? _wait * 2.0
                : LongestWait;
            // One-shot timer with an infinite period; each pass schedules the next one.
            _timer = _time.CreateTimer((state) =>
            {
                Fire();
            }, null, (due > System.TimeSpan.Zero
                ? due
                : System.TimeSpan.Zero), System.Threading.Timeout.InfiniteTimeSpan);
        }
    }

    private void Fire()
    {
        lock (_timing)
        {
            // A tick that was already queued when Stop ran does nothing.
            if (_stopped)
            {
                return;
            }
        }
        // Fire-and-forget: the timer callback does not wait for the batch to finish.
        _ = RetryAsync();
    }

    /// The app's network-restored signal - a record deferred by a flapping connection gets the
    /// backed-off pace back with the restore rather than waiting out the full wait.
    public void NetworkChanged()
    {
        lock (_timing)
        {
            if (_stopped)
            {
                return;
            }
            _wait = FirstWait;
        }
        // With nothing pending no batch is started, so no timer is created until the next release.
        if (_store.All().Count > 0)
        {
            _ = RetryAsync();
        }
    }

    /// No further retries - the app is shutting down, and the restart's attach-time pass (or its
    /// crash recovery) owns the work from here.
    public void Stop()
    {
        lock (_timing)
        {
            _stopped = true;
        }
        Cancel();
    }

    public void Receive(LoggedOutMessage message)
    {
        // Resets the backoff so the pass after sign-out is not delayed by an earlier long wait.
        Cancel();
        //the sign-in truth just changed: a batch already in flight that loaded the session before
        //the logout would skip its records forever, so re-run against the new truth
        _ = RetryAsync();
    }

    /// A deferred diagnostic - never a failure, whatever the class: the
    /// ending stays lost and the next login's discovery reconstructs what can still be answered
    /// from the harbor's list.
    private void Drop(string id, PendingRelease release)
    {
        _store.Remove(id);
        (_dropped ?? DroppedAtSignOut)(id, release.KeepUntil);
    }

    private static void DroppedAtSignOut(string id, System.DateTimeOffset keepUntil)
    {
        Reporting.Breadcrumb($"lease release dropped at sign-out: {id}", "lease", 
            new System.Collections.Generic.Dictionary<string, string>()
            {
                {
                    "why",
                    ("signed out: ended by the server's logout, otherwise it lapses at its lease end")
                },
                {
                    "lease_end",
                    keepUntil
                    .ToString("O")
                }
            }, Sentry.BreadcrumbLevel.Info);
    }

    private void Cancel()
    {
        lock (_timing)
        {
            _timer?.Dispose();
            _timer = null;
            _wait = FirstWait;
        }
    }

    private static void ReportUnanswered(string id, System.DateTimeOffset keepUntil)
    {
        Reporting.Failure($"release of session {id} not answered before its lease ended at {keepUntil:O}", "tunnel", 
            new System.Collections.Generic.Dictionary<string, string>()
            {
                {
                    "lease.release",
                    "unanswered"
                }
            }, null, null, 
            new [] {
                "tunnel",
                "lease-release-unanswered"
            }, Sentry.SentryLevel.Warning);
    }

    /// <summary>
    /// Answered removes the record, Kept leaves it for a later pass, and SignedOut drops it along
    /// with the rest of the batch.
    /// </summary>
    private enum Sent
    {
        Answered,
        Kept,
        SignedOut,
    }
}
