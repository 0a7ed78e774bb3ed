using System.Collections.Immutable;
using System.Net.Sockets;

namespace MivoRa.Session.Vpn;

/// <summary>The analyser's vocabulary on the wire (analyze.ObservationCategory): a (stage, result)
/// pair and its emission rank.</summary>
public static class Observations {
    /// <summary>
    /// Phases not named here are reported as "final".
    /// </summary>
    public static string Wire(this Vpn.Phase phase) => phase switch {
        Vpn.Phase.Connect => "connect",
        Vpn.Phase.Failover => "failover",
        Vpn.Phase.Check => "check",
        _ => "final",
    };
    /// <summary>
    /// Any observation not listed here falls to "egress". A new non-egress value must be added to
    /// this switch, or its stage and rank will be wrong.
    /// </summary>
    public static string Stage(this Observation o) => o switch {
        Observation.ResolveDns => "resolve",
        Observation.TransportTimeout or Observation.TransportReset => "transport",
        Observation.ProofOk or Observation.ProofBadMac or Observation.ProofUnknownSession or Observation.ProofExitDown => "proof",
        _ => "egress",
    };
    /// <summary>
    /// Unlisted values become "no_answer", which is also the result for EgressNoAnswer. ProofOk and
    /// EgressOk share "ok" and are told apart only by stage.
    /// </summary>
    public static string Result(this Observation o) => o switch {
        Observation.ResolveDns => "dns",
        Observation.TransportTimeout => "timeout",
        Observation.TransportReset => "reset",
        Observation.ProofOk or Observation.EgressOk => "ok",
        Observation.ProofBadMac => "bad_mac",
        Observation.ProofUnknownSession => "unknown_session",
        Observation.ProofExitDown => "exit_down",
        Observation.EgressWrongCountry => "wrong_country",
        _ => "no_answer",
    };
    /// <summary>
    /// Rank is the index of the stage in resolve, transport, proof, egress order, so resolve is 0
    /// and egress is 3. A stage missing from that array would give -1.
    /// </summary>
    public static int Rank(this Observation o) => Array.IndexOf(new[] { "resolve", "transport", "proof", "egress" }, o.Stage());
    /// <summary>
    /// This scans every Observation value and returns the first whose Stage and Result both match.
    /// It returns null when no value produces that pair, and the result depends on declaration
    /// order if two values ever map to the same pair.
    /// </summary>
    public static Observation? Parse(string stage, string result) =>
        Enum.GetValues<Observation>().Cast<Observation?>().FirstOrDefault(o => o!.Value.Stage() == stage && o.Value.Result() == result);
    /// <summary>
    /// A Verified answer splits on the exit state, so an unavailable exit reports exit_down rather
    /// than ok. Any outcome not listed yields null, meaning no observation.
    /// </summary>
    public static Observation? Of(Answer a) => a.Outcome switch {
        Outcome.Timeout => Observation.TransportTimeout,
        Outcome.Reset => Observation.TransportReset,
        Outcome.BadMac => Observation.ProofBadMac,
        Outcome.UnknownSession => Observation.ProofUnknownSession,
        Outcome.Verified => a.ExitState == ExitState.Unavailable ? Observation.ProofExitDown : Observation.ProofOk,
        _ => null,
    };
    // egress-phase results: a passed proof is ok, a foreign exit is the wrong country,
    // anything else counts as no answer.
    public static Observation Of(Proof p) {
        return p switch {
            Proof.Passed => Observation.EgressOk,
            Proof.ForeignExit => Observation.EgressWrongCountry,
            _ => Observation.EgressNoAnswer,
        };
    }
}

/// <summary>summarize's whole report (analyze.AnalyzeMatrix): the in-app per-transport matrix of
/// attempts, plus the switch counters and the per-network-generation trends each carrying its attempts.
/// </summary>
public sealed record TransportReport(ValueList<TransportReport.Row> Rows, TransportReport.SwitchCounts Switches,
    ValueList<TransportReport.NetworkGroup> Networks = null, string Batch = null) {
    public sealed record Row(string EndpointId, string Kind, string Outcome, long Count);
    /// <summary>forced is the SynthesizeSwitch fallback_observation seed — a switching run that
    /// produced no outcome record still counts one forced switch, upgrades never (analyze.SwitchCounts).</summary>
    public sealed record SwitchCounts(long Forced, long Upgrade);
    /// <summary>attempts is the wire "points" key, bounded to plausibility.MaxPoints at the producer
    /// (analyze.NetworkPoint).</summary>
    public sealed record NetworkGroup(string Day, string Tag, string Type, string Carrier, ValueList<Attempt> Attempts);
    public sealed record Attempt(string Phase, string Kind, string EndpointId, string Stage, string Result, string Duration, long Count);
}
