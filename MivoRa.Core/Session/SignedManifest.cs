/*
 * Defines two init-only records read from JSON: a signed envelope carrying key id, payload and
 * signature strings, and a bootstrap manifest whose constructor runs required fields through
 * ApiJson.Required and replaces omitted optional lists with empty ones.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace MivoRa.Session;

public sealed record SignedManifest {
    /// <summary>
    /// System.Text.Json binds through this constructor, so the Required checks also run on
    /// deserialized instances; a with-expression can still reassign properties afterwards without
    /// them.
    /// </summary>
    [JsonConstructor]
    public SignedManifest(string keyId, string payload, string signature) {
        KeyId = ApiJson.Required(keyId, "key_id");
        Payload = ApiJson.Required(payload, "payload");
        Signature = ApiJson.Required(signature, "signature");
    }
    public string KeyId { get; init; }
    public string Payload { get; init; }
    public string Signature { get; init; }
}
public sealed record BootstrapManifest {
    [JsonConstructor]
    public BootstrapManifest(int schemaVersion, long generation, DateTimeOffset issuedAt, DateTimeOffset expiresAt, ValueList<string> apiUrls, ValueList<TransportEndpoint>? endpoints = null, ValueList<TransportEndpoint>? extraEndpoints = null, ValueList<string>? mirrorUrls = null, ValueList<string>? dnsServers = null, string? environment = null) {
        this.SchemaVersion = schemaVersion;
        this.Generation = generation;
        this.IssuedAt = issuedAt;
        this.ExpiresAt = expiresAt;
        this.ApiUrls = ApiJson.Required(apiUrls, "api_urls");
        // A missing or null "endpoints" becomes an empty list, so readers can enumerate it without
        // a null check.
        this.Endpoints = endpoints ?? ValueList.Create<TransportEndpoint>([]);
        this.ExtraEndpoints = extraEndpoints ?? ValueList.Create<TransportEndpoint>([]);
        this.MirrorUrls = mirrorUrls ?? ValueList.Create<string>([]);
        this.DnsServers = dnsServers ?? ValueList.Create<string>([]);
        this.Environment = environment ?? "";
    }
    public int SchemaVersion { get; init; }
    public long Generation { get; init; }
    public DateTimeOffset IssuedAt { get; init; }
    public DateTimeOffset ExpiresAt { get; init; }
    public ValueList<string> ApiUrls { get; init; }
    public ValueList<TransportEndpoint> Endpoints { get; init; }
    public ValueList<TransportEndpoint> ExtraEndpoints { get; init; }
    public ValueList<string> MirrorUrls { get; init; }
    public ValueList<string> DnsServers { get; init; }
    public string Environment { get; init; }
}
