/*
 * Leases a connection from the API, waits for it to become active, and combines it with the
 * catalog and the bootstrap manifest into a tunnel request. The public entry first retries earlier
 * lease releases, then runs the lease flow and turns any escaping failure into a connect error
 * through the shared mapping. That mapping and the result-tag helper also tag the lease release
 * that follows any failure after a lease exists. A cancellation the caller requested passes
 * through unmapped. Waiting and timing go only through the injected clock, elapsed-milliseconds
 * counter and delay function.
 */
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Connection.Contracts;
using MivoRa.Client.Logic.Connection.Contracts.Enums;
using MivoRa.Common.Core.Networking;
using MivoRa.Client.Logic.Connection.Contracts.RequestCreators;
using MivoRa.Observability;
using MivoRa.Session;
using ApiException = MivoRa.Client.Logic.Auth.Contracts.Models.ApiException;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;
using Sentry;

namespace MivoRa.Client.Logic.Auth.Connections;

/// <summary>Creates and polls a connection lease and builds the tunnel request from it without opening
///     anything.</summary>
public sealed class TunnelRequestSource : ITunnelRequestSource
{
     /// <summary>How long to wait between polls while the connection is pending.</summary>
     public static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);
     /// <summary>How long a pending connection is polled before the attempt gives up.</summary>
     public static readonly TimeSpan ActivationTimeout = TimeSpan.FromSeconds(20);

     private readonly ApiClient api;
     private readonly CatalogService catalogs;
     private readonly IManifestSource manifests;
     private readonly ISessionStore sessions;
     private readonly TimeProvider time;
     /// <summary>
     /// Millisecond counter used for the activation deadline and the lease-deadline check, so both
     /// are measured on the same scale.
     /// </summary>
     private readonly Func<long> elapsedMs;
     /// <summary>
     /// Wait used between polls; it receives the caller's token, so cancellation can end the wait
     /// early.
     /// </summary>
     private readonly Func<TimeSpan, CancellationToken, Task> delay;
     /// <summary>
     /// Owns releasing leases that fail after creation, and retries releases that failed earlier.
     /// </summary>
     private readonly LeaseReleases releases;

     public TunnelRequestSource(ApiClient api, CatalogService catalogs, IManifestSource manifests,
          ISessionStore sessions, TimeProvider time, Func<long> elapsedMs,
          Func<TimeSpan, CancellationToken, Task> delay, LeaseReleases releases)
          => (this.api, this.catalogs, this.manifests, this.sessions, this.time, this.elapsedMs, this.delay,
               this.releases) = (api, catalogs, manifests, sessions, time, elapsedMs, delay, releases);

     /// <inheritdoc />
     public async Task<TunnelRequest> CreateAsync(string? exitCountryCode, CancellationToken cancellationToken)
     {
          // Releases that failed earlier are retried before a new lease is created.
          releases.RetryAsync();
          // The filter lets only a cancellation the caller requested escape unmapped. Every other
          // exception goes through Failure, which passes ConnectFailedException through unchanged,
          // so errors already mapped and reported by the lease flow keep their report id.
          try { return await CreateLeaseAsync(exitCountryCode, cancellationToken); }
          catch (Exception exception) when (exception is not OperationCanceledException || !cancellationToken.IsCancellationRequested) { throw Failure(exception); }
     }

     /// <summary>The connect-attempt result tag for an exception that escaped the attempt.</summary>
     public static string StartResult(Exception e)
          => e is ConnectFailedException { InnerException: { } inner } ? StartResult(inner)
               : e is ApiException api ? (api.Code.Length > 0 ? api.Code : $"http_{(int)api.Status}")
               : e is ConnectionNotReadyException notReady
                    ? (notReady.Unvouched ? "untrusted_entries" : notReady.TimedOut ? "not_ready" : "not_active")
               : PreTunnelAttempt.Result(e, true) ?? "failed";

     private async Task<TunnelRequest> CreateLeaseAsync(string? exitCountryCode, CancellationToken cancellationToken)
     {
          // With no tokens, a not-signed-in ApiException is thrown here, before any lease exists,
          // so there is nothing to release.
          string device = (SessionStoreReads.Readable(sessions).Tokens ?? throw ApiException.NotSignedIn()).DeviceId.ToString();
          // A refresh happens only when no catalog is cached yet.
          Catalog catalog = catalogs.Current ?? await catalogs.RefreshAsync(cancellationToken);
          // An explicit exit country takes precedence over the catalog's quick-connect choice.
          // With neither, the attempt fails as capacity exhausted.
          string country = exitCountryCode ?? catalog.QuickConnect
               ?? throw new ConnectFailedException(VpnError.CapacityExhausted, null,
                    new InvalidOperationException("No country is available now."));
          // Creation ignores cancellation so that the lease id always comes back. Cancellation is
          // then checked inside the try, so the catch can release the lease.
          Dated<ApiConnection> created = await api.CreateConnectionAsync(
               device, country, Guid.NewGuid(), CancellationToken.None);
          try
          {
               cancellationToken.ThrowIfCancellationRequested();
               TunnelConfiguration config = created.Value.Config;
               // A usable configuration needs a renewal token, at least one endpoint and at least
               // one DNS server. Otherwise the error has both flags false and is tagged
               // "not_active".
               if (config is null || string.IsNullOrWhiteSpace(config.RenewalToken)
                    || config.Endpoints.Count <= 0 || config.DnsServers.Count <= 0)
                    throw new ConnectionNotReadyException(false, false);
               // The configuration must carry entries vouched by the bootstrap manifest before anything opens.
               TunnelConfiguration admitted = await ManifestEntries.Vouched(manifests, config, cancellationToken)
                    ?? throw new ConnectionNotReadyException(false, true);
               // Vouching can succeed but leave no endpoints. That is treated like a failed vouch:
               // Unvouched is true, giving the tag "untrusted_entries".
               if (admitted.Endpoints is null || admitted.Endpoints.Count <= 0)
                    throw new ConnectionNotReadyException(false, true);
               Dated<ApiConnection> current = created;
               // Local time of the latest server answer. It is paired with that answer's server
               // date to get the clock offset used for the lease.
               DateTimeOffset receivedAt = time.GetUtcNow();
               // Example: if elapsedMs reads 1000 here, the deadline is 21000. With 500 ms waits,
               // at most about forty polls fit, and fewer if the requests themselves take time.
               long deadlineMs = elapsedMs() + (long)ActivationTimeout.TotalMilliseconds;
               // Polling continues only while the state is exactly "pending". The counter labels
               // requests "poll_1", "poll_2" and so on.
               for (int polls = 0; current.Value.State == "pending"; polls++)
               {
                    // The deadline is checked before waiting. A connection still pending when time
                    // runs out leaves the loop and fails as timed out below.
                    if (elapsedMs() >= deadlineMs) break;
                    await delay(PollInterval, cancellationToken);
                    current = await api.GetConnectionAsync(created.Value.Id, cancellationToken, $"poll_{polls + 1}");
                    receivedAt = time.GetUtcNow();
               }
               // A connection still pending means it timed out: activation timeout, tag
               // "not_ready". Any other state besides "active" fails as not ready, with the tag
               // "not_active".
               if (current.Value.State != "active")
                    throw new ConnectionNotReadyException(current.Value.State == "pending", false);
               // The lease's remaining life is measured from the server's date of the last answer.
               ConnectionLease lease = new(admitted, current.Date is { } dated ? dated - receivedAt : null);
               // The stored manifest is preferred, and it is fetched again only when nothing is
               // stored locally.
               BootstrapManifest? verified = await manifests.LoadLocal(cancellationToken)
                    ?? await manifests.Refresh(cancellationToken);
               string signedManifest = await manifests.LoadSigned(cancellationToken);
               // A single reading serves both as the build time for the request and as the
               // reference for the deadline check below.
               long now = elapsedMs();
               TunnelRequest request = lease.ToTunnelRequest(
                         verified!.ApiUrls, catalog, time.GetUtcNow(), now) with { Manifest = signedManifest };
               // A lease whose remaining life has already run out by build time is rejected rather
               // than handed to the caller.
               if (request.LeaseDeadlineElapsedMs <= now)
                    throw new ConnectionNotReadyException(false, false);
               return request;
          }
          catch (Exception failure)
          {
               // Any failure after the lease exists reports it once and releases the lease.
               bool cancelled = failure is OperationCanceledException && cancellationToken.IsCancellationRequested;
               // A caller-requested cancellation is neither mapped nor reported, so the original
               // exception is rethrown.
               ConnectFailedException? reported = cancelled ? null : Failure(failure);
               // An existing report id means the error was already reported elsewhere, which keeps
               // it to one report.
               if (reported is not null && reported.ReportId is null)
                    reported.ReportId = Reporting.Report(reported, "connect", SentryLevel.Error).ToString();
               // Example: a timed-out activation gives "connecting/start/not_ready". An
               // ApiException with an empty code and status 503 gives "connecting/start/http_503".
               // Stage failures use their own result under "connecting/api/".
               string result = cancelled ? "connecting/start/cancelled"
                    : failure is ApiStageFailure stage ? $"connecting/api/{stage.Result}"
                    : $"connecting/start/{StartResult(failure)}";
               // The release always uses the created lease's id and expiry, even on cancellation.
               // The report id, when present, links the release to the reported error.
               releases.ReleaseAsync(created.Value.Id, created.Value.ExpiresAt, ClientEnd.Of(result, reported?.ReportId));
               // A bare rethrow keeps the original exception and its stack for cancellation.
               if (reported is null)
                    throw;
               throw reported;
          }
     }

     /// <summary>
     ///     Maps a failure of the attempt to the connect error shown to the user; a
     ///     <see cref="ConnectFailedException"/> passes through unchanged.
     /// </summary>
     public static ConnectFailedException Failure(Exception e) => e switch
     {
          ConnectFailedException contract => contract,
          SessionUnreadableException unreadable => new ConnectFailedException(VpnError.Unexpected, null, unreadable),
          _ when ApiReach.Of(e) is { Verdict: not NetworkVerdict.None } reached
               => new ConnectFailedException(reached.Verdict switch
               {
                    NetworkVerdict.Intercepted => VpnError.NetworkIntercepted,
                    NetworkVerdict.Blocked => VpnError.NetworkBlocked,
                    NetworkVerdict.Clock => VpnError.ClockSkew,
                    _ => VpnError.NetworkUnreachable,
               } , null, e),
          ApiException api => new ConnectFailedException(api.Kind switch
          {
               ApiErrorKind.UpdateRequired => VpnError.UpdateRequired, ApiErrorKind.Conflict => VpnError.Conflict,
               ApiErrorKind.CapacityExhausted or ApiErrorKind.RateLimited => VpnError.CapacityExhausted,
               ApiErrorKind.Unavailable => VpnError.ServerUnavailable,
               ApiErrorKind.CountryUnavailable => VpnError.NoServer,
               _ => api.Code.Length == 0 ? VpnError.Api : VpnError.Server,
          } , api.Message, api),
          ConnectionNotReadyException notReady => new ConnectFailedException(
               notReady.TimedOut ? VpnError.ActivationTimeout : VpnError.NotReady,
               null, notReady),
          HttpRequestException or TimeoutException or OperationCanceledException or ManifestException
               or IOException => new ConnectFailedException(VpnError.Api, null, e),
          _ => new ConnectFailedException(VpnError.Unexpected, null, e),
     };
}
