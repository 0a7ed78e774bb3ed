/*
 * Ten observations, grouped by prefix as DNS, transport, proof and egress results.
 */
namespace MivoRa.Session.Vpn;

public enum Observation
{
    ResolveDns,
    TransportTimeout,
    TransportReset,
    ProofOk,
    ProofBadMac,
    ProofUnknownSession,
    ProofExitDown,
    EgressOk,
    EgressWrongCountry,
    EgressNoAnswer,
}
