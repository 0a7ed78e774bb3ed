using MivoRa.Session;
using MivoRa.Session.Bootstrap;
using MivoRa.Session.Vpn;

namespace MivoRa.Tunnel.Windows
{
    public sealed partial class TunnelSession
    {
        /// <summary>
        /// Keeps the connected tunnel (TunnelMaintenance: renewals, liveness, reconnects), with the
        /// traffic sampled for stalls and every stored manifest waking it to follow. When it ends,
        /// the tunnel is torn down and the last phase is published with the reason.
        /// </summary>
        async Task Maintain(Verified verified, TransportSupervisor s, TunnelSettings settings, TransportSelection selection)
        {
            // ConnectAsync returns before the first tick runs.
            await Task.Yield();
            var p = plane!;
            var l = links!;
            var time = parts.Time;
            Action<long> stored = _ => manifests.Writer.TryWrite(true);
            BootstrapRepository.Stored += stored;
            var sampling = Sample(s, life.Token);
            TunnelEndReason reason;
            try
            {
                reason = await new TunnelMaintenance(verified.ExitIp, leaseEnd, request.LeaseDeadlineElapsedMs,
                    () => Async.NowMs(time),
                    ct => l.Trace(s.CurrentEntry?.Id ?? "", ct),
                    ct => Renew(l, p, true, ct),
                    ct => Renew(l, p, false, ct),
                    // A reconnect restarts xray on the candidate it runs and proves that path again.
                    async ct => p.Active is int active && await Route(active) ? await l.Prove(active, ct) : Proof.Fail,
                    () => Route(null),
                    (phase, _, expiresAt, _) =>
                    {
                        leaseEnd = expiresAt;
                        publish(phase, null, null);
                    },
                    _ => { }, AwaitWake, () => { }, Fail, settings, selection.DirectRetryWaitsMs,
                    // The tun layer is down when hev no longer holds the adapter's link up.
                    () => !parts.Os.Ip.LinkUp(WintunAdapter.Id),
                    async (extended, refresh, ct) =>
                    {
                        var running = p.Candidates.Select(c => c.Endpoint).ToList();
                        var active = s.CurrentEntry?.Id;
                        var following = Unheld(await parts.Manifests.Following(refresh, time.GetUtcNow, running, active,
                            extended?.ExpiresAt, extended?.Endpoints, ct, Fail), running, active, time.GetUtcNow())!;
                        traceCountries.Followed(following);
                        return following;
                    },
                    s, time.GetUtcNow).Run(life.Token);
            }
            catch (OperationCanceledException) when (life.IsCancellationRequested)
            {
                // Stopped, or ended by the data plane, which recorded why.
                reason = endedBy?.Reason ?? TunnelEndReason.UserDisconnected;
                // Failures logged while stopping must not stand in for why it ended.
                lastFailure = endedBy?.Diagnostic ?? lastFailure;
            }
            catch (Exception e)
            {
                Fail($"maintenance: {e.Message}");
                reason = TunnelEndReason.Failed;
            }
            finally
            {
                BootstrapRepository.Stored -= stored;
            }
            life.Cancel();
            await sampling;
            connected = false;
            parts.Log($"tunnel ended: {reason}: {lastFailure} ({Identity})", TunnelEndPolicy.Notifies(reason));
            await Teardown();
            publish(TunnelEndPolicy.Phase(reason), reason, lastFailure);
        }
    }
}
