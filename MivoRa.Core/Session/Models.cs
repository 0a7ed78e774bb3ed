using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace MivoRa.Session;

/// <summary>
/// One way into the Hub, as the vendor-neutral profile declares it.
///
/// A new protocol arrives here as nothing more than a new
/// <see cref="Kind"/> string in the same list.
/// </summary>
public sealed record TransportEndpoint
{
    [JsonConstructor]
    public TransportEndpoint(
        string id,
        string kind,
        string host,
        int port,
        string sni,
        string? serverPublicKey = null,
        string? shortId = null,
        string? path = null,
        ValueList<string>? alpn = null,
        string? route = null,
        string? obfsPassword = null,
        string? hopPorts = null,
        string? hub = null,
        ValueList<string>? certSha256 = null,
        ValueList<string>? traceCountries = null)
    {
        // With RespectRequiredConstructorParameters, an absent parameter that has no default
        // already fails in the serializer. Required also turns an explicit JSON null into a decode
        // failure, so these four strings are never null.
        Id = ApiJson.Required(id, nameof(id));
        Kind = ApiJson.Required(kind, nameof(kind));
        Host = ApiJson.Required(host, nameof(host));
        // Port is a value type and gets no null check; it is required only because it has no
        // default value.
        Port = port;
        Sni = ApiJson.Required(sni, nameof(sni));
        ServerPublicKey = serverPublicKey;
        ShortId = shortId;
        Path = path;
        // Absent lists become empty rather than null, so callers never null-check Alpn, CertSha256
        // or TraceCountries.
        Alpn = alpn ?? [];
        // An absent route reads as "direct", so Route is never null.
        Route = route ?? "direct";
        ObfsPassword = obfsPassword;
        HopPorts = hopPorts;
        Hub = hub;
        CertSha256 = certSha256 ?? [];
        TraceCountries = traceCountries ?? [];
    }

    public string Id { get; init; }
    public string Kind { get; init; }
    public string Host { get; init; }
    public int Port { get; init; }
    public string Sni { get; init; }
    public string? ServerPublicKey { get; init; }
    public string? ShortId { get; init; }
    public string? Path { get; init; }
    public ValueList<string> Alpn { get; init; }
    public string Route { get; init; }
    public string? ObfsPassword { get; init; }
    public string? HopPorts { get; init; }
    public string? Hub { get; init; }
    public ValueList<string> CertSha256 { get; init; }
    public ValueList<string> TraceCountries { get; init; }

    /// <summary>This endpoint without its trace countries — for every display, since a
    /// discovered country is not evidence the path was used.</summary>
    [JsonIgnore]
    public TransportEndpoint Untraced => TraceCountries.Count == 0 ? this : this with { TraceCountries = [] };

    /// <summary>
    /// ServerPublicKey, ShortId, ObfsPassword, CertSha256 and TraceCountries are left out, which
    /// keeps key material and the password out of logs. Add any new secret field here only in
    /// redacted form.
    /// </summary>
    public override string ToString()
        => $"TransportEndpoint(id={Id}, kind={Kind}, route={Route}, hub={Hub}, host={Host}, port={Port}, sni={Sni}, path={Path}, alpn={Alpn}, hopPorts={HopPorts})";
}

/// <summary>
/// The supported transport list. A new protocol arrives by appearing in the
/// list the client decodes — this file changes only when a transport is removed.
/// </summary>
public static class TransportKinds
{
    /// <summary>The HTTP header offering this build's transports.</summary>
    public const string HeaderName = "MivoRa-Transports";

    /// <summary>The protocols this client can drive, as the profile's own kind strings.</summary>
    public static readonly ValueList<string> Supported = ["reality", "xhttp", "hysteria2"];

    /// <summary>The value for <see cref="HeaderName"/>.</summary>
    public static readonly string Header = string.Join(",", Supported);

    /// <summary>Only the endpoints whose kind this client can act on.</summary>
    public static ValueList<TransportEndpoint> Usable(IEnumerable<TransportEndpoint> endpoints)
        => endpoints.Where(e => Supported.Contains(e.Kind)).ToValueList();
}

/// <summary>
/// Everything the client needs to connect — the contract the Hub's client profile endpoint
/// serves as JSON.
/// </summary>
public sealed record TunnelConfiguration
{
    [JsonConstructor]
    public TunnelConfiguration(
        int version,
        string sessionId,
        DateTimeOffset expiresAt,
        string countryCode,
        string credentialId,
        ValueList<TransportEndpoint> endpoints,
        ValueList<string> dnsServers,
        int mtu,
        bool ipv6Enabled,
        string renewalToken)
    {
        Version = version;
        // Error names here are the snake_case wire keys. TransportEndpoint uses nameof, which
        // gives the camelCase parameter name instead.
        SessionId = ApiJson.Required(sessionId, "session_id");
        ExpiresAt = expiresAt;
        CountryCode = ApiJson.Required(countryCode, "country_code");
        CredentialId = ApiJson.Required(credentialId, "credential_id");
        // Endpoints holds every kind the Hub sent, including ones this build cannot drive. Use
        // TransportKinds.Usable to keep only those it can act on.
        Endpoints = ApiJson.Required(endpoints, "endpoints");
        DnsServers = ApiJson.Required(dnsServers, "dns_servers");
        // Version, ExpiresAt, Mtu and Ipv6Enabled are value types, so Required (reference types
        // only) cannot apply to them. Their absence is caught by the serializer.
        Mtu = mtu;
        Ipv6Enabled = ipv6Enabled;
        RenewalToken = ApiJson.Required(renewalToken, "renewal_token");
    }

    public int Version { get; init; }
    public string SessionId { get; init; }
    public DateTimeOffset ExpiresAt { get; init; }
    public string CountryCode { get; init; }
    public string CredentialId { get; init; }
    public ValueList<TransportEndpoint> Endpoints { get; init; }
    public ValueList<string> DnsServers { get; init; }
    public int Mtu { get; init; }
    public bool Ipv6Enabled { get; init; }
    public string RenewalToken { get; init; }

    /// <summary>
    /// CredentialId and RenewalToken are always printed as &lt;redacted&gt;; keep them that way
    /// whenever fields are added.
    /// </summary>
    public override string ToString()
        => $"TunnelConfiguration(version={Version}, sessionId={SessionId}, expiresAt={ExpiresAt:O}, countryCode={CountryCode}, credentialId=<redacted>, "
           + $"endpoints={Endpoints}, dnsServers={DnsServers}, mtu={Mtu}, ipv6Enabled={Ipv6Enabled}, renewalToken=<redacted>)";
}
