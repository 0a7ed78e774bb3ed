/*
 * Immutable record pairing a transport endpoint, an address string and SOCKS credentials.
 */
namespace MivoRa.Session.Vpn;

/// <summary>
/// Generated equality compares all three components, so candidates can be deduplicated.
/// </summary>
public sealed record Candidate(TransportEndpoint Endpoint, string Address, SocksCredentials Probe);
