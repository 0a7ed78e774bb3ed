/*
 * Validates a tunnel configuration and a list of candidate endpoints, then renders them as one
 * JSON proxy configuration string. Build checks the document-level fields and ports, then builds
 * three parallel structures whose tags must line up. These are one main SOCKS inbound plus a probe
 * inbound "probe-c{i}" per candidate, a blackhole outbound plus an outbound "c{i}" per candidate,
 * and routing rules joining them. Outbound dispatches on endpoint kind and validates that
 * endpoint's fields before delegating to Vless or Hysteria. Pins and VerifyRoots supply the shared
 * TLS pieces. Check runs only the per-endpoint validation of Outbound, so it skips Build's
 * version, UUID, DNS and SOCKS port checks.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MivoRa.Session.Vpn;

/// <summary>
/// Renders one outbound per selection candidate (VLESS over REALITY or XHTTP, or
/// Hysteria 2), plus a password-protected SOCKS probe inbound per candidate and
/// the main SOCKS inbound, which is routed to the active candidate or blocked.
/// </summary>
public static partial class XrayConfigBuilder
{
    /// <summary>
    /// Tag shared by the blackhole outbound and by every routing rule that drops traffic.
    /// </summary>
    private const string Block = "block";

    [GeneratedRegex("^[A-Za-z0-9_-]{43}$", RegexOptions.CultureInvariant)]
    private static partial Regex Base64Key();

    /// <summary>
    /// Zero to eight lowercase hex byte pairs, so the empty string matches and an odd length such
    /// as "abc" does not.
    /// </summary>
    [GeneratedRegex("^([0-9a-f]{2}){0,8}$", RegexOptions.CultureInvariant)]
    private static partial Regex ShortIdPattern();

    /// <summary>
    /// Only the digit shape is checked here; Hysteria enforces the numeric bounds and ordering.
    /// </summary>
    [GeneratedRegex("^([0-9]{4,5})-([0-9]{4,5})$", RegexOptions.CultureInvariant)]
    private static partial Regex HopPortsPattern();

    /// <summary>
    /// A SHA-256 digest written as 64 lowercase hex characters.
    /// </summary>
    [GeneratedRegex("^[0-9a-f]{64}$", RegexOptions.CultureInvariant)]
    private static partial Regex CertPin();

    /// <summary>
    /// Accepts dotted four-group digits or colon-containing hex text. Hostnames such as
    /// "dns.example" fail because their letters fall outside both alternatives.
    /// </summary>
    [GeneratedRegex(@"^(\d{1,3}(\.\d{1,3}){3}|[0-9A-Fa-f:]*:[0-9A-Fa-f:.]*)$", RegexOptions.CultureInvariant)]
    private static partial Regex IpLiteral();

    /// <summary>
    /// Every check in this class goes through here, so the first failing condition aborts the whole
    /// build with an ArgumentException carrying its message.
    /// </summary>
    private static void Require(bool ok, string message)
    {
        if (!ok)
        {
            throw new ArgumentException(message);
        }
    }

    /// <summary>Validates a single endpoint the same way <see cref="Build"/> does, as a standby candidate.</summary>
    public static void Check(TunnelConfiguration config, TransportEndpoint endpoint, string address, TransportSelection? selection)
        => Outbound(config, new Candidate(endpoint, address, new SocksCredentials(1, "", "")), 0, standby: true, selection, []);

    /// <summary>
    /// Returns the serialized configuration or throws ArgumentException on the first invalid field.
    /// When active is null, every candidate is rendered as standby and the main inbound is routed
    /// to the blackhole.
    /// </summary>
    public static string Build(
        TunnelConfiguration config,
        IReadOnlyList<Candidate> candidates,
        SocksCredentials socks,
        int? active,
        TransportSelection? selection,
        IReadOnlyList<string>? roots = null)
    {
        roots ??= [];
        Require(config.Version == 1, "unsupported tunnel configuration version");
        Require(Guid.TryParse(config.CredentialId, out _), "credential_id is not a UUID");
        Require(config.DnsServers.Count > 0 && config.DnsServers.All(IpLiteral().IsMatch), "dns_servers must be IP addresses");
        Require(candidates.Count > 0, "no candidates");
        Require(active is null || (active >= 0 && active < candidates.Count), "active candidate out of range");
        // The probe ports of all candidates and the main SOCKS port share one range check, so the
        // message names the SOCKS port even when a probe port fails.
        foreach (var port in candidates.Select(c => c.Probe.Port).Append(socks.Port))
        {
            Require(port is >= 1 and <= 65535, "socks port out of range");
        }

        // Only the main inbound accepts UDP. The probe inbounds are TCP-only and exist so each
        // candidate can be reached directly regardless of which one is active.
        var inbounds = new JsonArray(SocksInbound("socks-in", socks, udp: true));
        for (var i = 0; i < candidates.Count; i++)
        {
            inbounds.Add(SocksInbound($"probe-c{i}", candidates[i].Probe, udp: false));
        }

        // With three candidates and active = 1, the outbound tags are block, c0, c1, c2, and only
        // c1 is built with standby false.
        var outbounds = new JsonArray(new JsonObject { ["tag"] = Block, ["protocol"] = "blackhole" });
        for (var i = 0; i < candidates.Count; i++)
        {
            outbounds.Add(Outbound(config, candidates[i], i, standby: i != active, selection, roots));
        }

        var rules = new JsonArray();
        // Sends every IPv6 destination to the blackhole. It is added before the inbound rules,
        // which matters because routing rules are matched in order.
        rules.Add(Rule(new JsonObject { ["ip"] = new JsonArray("::/0"), ["outboundTag"] = Block }));
        for (var i = 0; i < candidates.Count; i++)
        {
            rules.Add(Rule(new JsonObject { ["inboundTag"] = new JsonArray($"probe-c{i}"), ["outboundTag"] = $"c{i}" }));
        }
        // The main inbound follows the active candidate's tag, falling back to the blackhole when
        // there is none.
        rules.Add(Rule(new JsonObject { ["inboundTag"] = new JsonArray("socks-in"), ["outboundTag"] = active is { } a ? $"c{a}" : Block }));

        var root = new JsonObject
        {
            ["log"] = new JsonObject { ["loglevel"] = "none", ["access"] = "none", ["dnsLog"] = false },
            ["inbounds"] = inbounds,
            ["outbounds"] = outbounds,
            ["routing"] = new JsonObject { ["domainStrategy"] = "AsIs", ["rules"] = rules },
        };
        return root.ToJsonString(ApiJson.Options);
    }

    /// <summary>
    /// Copies the body's entries into a new object whose first key is "type". ToList snapshots the
    /// entries so the loop can remove them. Each value must be detached from body first, because a
    /// JsonNode that already has a parent cannot be added to another object.
    /// </summary>
    private static JsonObject Rule(JsonObject body)
    {
        var rule = new JsonObject { ["type"] = "field" };
        foreach (var (key, value) in body.ToList())
        {
            body.Remove(key);
            rule[key] = value;
        }

        return rule;
    }

    /// <summary>
    /// Both inbound kinds listen on loopback with password authentication and sniffing off. The
    /// "ip" setting is added only when UDP is enabled.
    /// </summary>
    private static JsonObject SocksInbound(string tag, SocksCredentials socks, bool udp)
    {
        var settings = new JsonObject
        {
            ["auth"] = "password",
            ["accounts"] = new JsonArray(new JsonObject { ["user"] = socks.Username, ["pass"] = socks.Password }),
            ["udp"] = udp,
        };
        if (udp)
        {
            settings["ip"] = "127.0.0.1";
        }

        return new JsonObject
        {
            ["tag"] = tag,
            ["listen"] = "127.0.0.1",
            ["port"] = socks.Port,
            ["protocol"] = "socks",
            ["settings"] = settings,
            ["sniffing"] = new JsonObject { ["enabled"] = false },
        };
    }

    /// <summary>
    /// Checks port, SNI and address for every kind. REALITY and hysteria2 return from inside the
    /// switch. XHTTP only builds its stream settings and breaks to the shared Vless call below.
    /// </summary>
    private static JsonObject Outbound(
        TunnelConfiguration config,
        Candidate candidate,
        int index,
        bool standby,
        TransportSelection? selection,
        IReadOnlyList<string> roots)
    {
        var endpoint = candidate.Endpoint;
        Require(endpoint.Port is >= 1 and <= 65535, "endpoint port out of range");
        Require(!string.IsNullOrWhiteSpace(endpoint.Sni), "endpoint sni is empty");
        Require(!string.IsNullOrWhiteSpace(candidate.Address), "endpoint host is empty");

        JsonObject stream;
        switch (endpoint.Kind)
        {
            case "reality":
            {
                var key = endpoint.ServerPublicKey;
                Require(key is not null && Base64Key().IsMatch(key), "REALITY endpoint needs a server public key");
                // A missing short id becomes the empty string, which the pattern accepts.
                var shortId = endpoint.ShortId ?? "";
                Require(ShortIdPattern().IsMatch(shortId), "REALITY short id is not hex");
                // REALITY authenticates with the server public key, so any certificate pin on such
                // an endpoint is rejected.
                Require(endpoint.CertSha256.Count == 0, "REALITY endpoint carries certificate pins");
                return Vless(config, index, candidate.Address, endpoint.Port, "xtls-rprx-vision", new JsonObject
                {
                    ["network"] = "raw",
                    ["security"] = "reality",
                    ["realitySettings"] = new JsonObject
                    {
                        ["serverName"] = endpoint.Sni,
                        ["password"] = key,
                        ["shortId"] = shortId,
                        ["fingerprint"] = "chrome",
                    },
                });
            }

            case "xhttp":
            {
                var path = endpoint.Path;
                Require(path is not null && path.StartsWith('/'), "XHTTP endpoint needs an absolute path");
                var pins = Pins(endpoint);
                var tls = new JsonObject
                {
                    ["serverName"] = endpoint.Sni,
                    ["alpn"] = new JsonArray("h2"),
                    ["fingerprint"] = "chrome",
                    ["pinnedPeerCertSha256"] = pins,
                };
                // Custom roots are attached only to the XHTTP and hysteria2 TLS settings, never to
                // REALITY.
                VerifyRoots(tls, roots);
                stream = new JsonObject
                {
                    ["network"] = "xhttp",
                    ["security"] = "tls",
                    ["tlsSettings"] = tls,
                    ["xhttpSettings"] = new JsonObject { ["host"] = endpoint.Sni, ["path"] = path, ["mode"] = "auto" },
                };
                break;
            }

            case "hysteria2":
                return Hysteria(config, candidate, index, standby, selection, roots);

            default:
                throw new ArgumentException("unsupported endpoint kind " + endpoint.Kind);
        }

        // Reached only by XHTTP, with a null flow so its user entry carries no "flow" key.
        return Vless(config, index, candidate.Address, endpoint.Port, null, stream);
    }

    /// <summary>
    /// Pins: 1..2 distinct lowercase SHA-256 digests, joined with commas.
    /// </summary>
    private static string Pins(TransportEndpoint endpoint)
    {
        // For example, two identical valid digests give Distinct().Count() == 1 against Count == 2
        // and are rejected. Two different digests are returned as "d1,d2".
        var pins = endpoint.CertSha256;
        Require(
            pins.Count is >= 1 and <= 2 && pins.All(CertPin().IsMatch) && pins.Distinct().Count() == pins.Count,
            endpoint.Kind + " endpoint needs 1 or 2 distinct certificate pins");
        return string.Join(",", pins);
    }

    /// <summary>
    /// Adds each PEM root as a "verify" certificate entry, one line per array
    /// element with blank lines dropped. Nothing is added when there are no roots.
    /// </summary>
    private static void VerifyRoots(JsonObject tls, IReadOnlyList<string> roots)
    {
        // With no roots, the TLS object gets no "certificates" key at all, rather than an empty
        // array.
        if (roots.Count == 0)
        {
            return;
        }

        var certificates = new JsonArray();
        foreach (var pem in roots)
        {
            var lines = new JsonArray();
            // Trimming '\r' after splitting on '\n' makes CRLF and LF PEM text produce the same
            // line array.
            foreach (var line in pem.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => !string.IsNullOrWhiteSpace(l)))
            {
                lines.Add(line);
            }

            certificates.Add(new JsonObject { ["usage"] = "verify", ["certificate"] = lines });
        }

        tls["certificates"] = certificates;
    }

    private static JsonObject Hysteria(
        TunnelConfiguration config,
        Candidate candidate,
        int index,
        bool standby,
        TransportSelection? selection,
        IReadOnlyList<string> roots)
    {
        var endpoint = candidate.Endpoint;
        // Selection parameters are needed only for hysteria2, so Check with a null selection fails
        // only for this kind.
        var parameters = selection ?? throw new ArgumentException("hysteria2 needs the server's transport selection parameters");
        var obfs = endpoint.ObfsPassword;
        Require(obfs is not null && Base64Key().IsMatch(obfs), "hysteria2 endpoint needs an obfuscation password");
        // A null HopPorts leaves hop null and fails the check. "20000-30000" passes. "1000-2000"
        // fails on low < 1024, and "5000-5000" fails on low < high. At most five digits each, so
        // int.Parse cannot overflow.
        var hop = endpoint.HopPorts is { } raw ? HopPortsPattern().Match(raw) : null;
        Require(
            hop is { Success: true }
                && int.Parse(hop.Groups[1].Value) is >= 1024 and int low
                && int.Parse(hop.Groups[2].Value) is int high
                && low < high
                && high <= 65535,
            "hysteria2 hop_ports is not LOW-HIGH");
        var pins = Pins(endpoint);
        var tls = new JsonObject
        {
            ["serverName"] = endpoint.Sni,
            ["alpn"] = new JsonArray("h3"),
            ["pinnedPeerCertSha256"] = pins,
        };
        VerifyRoots(tls, roots);
        // The hop interval divides milliseconds by 1000 with integer division, so 30000 and 60000
        // give "30-60" and any value under 1000 becomes 0. remotePorts prepends the main port to
        // the hop range, for example "443,20000-30000". The standby flag picks the idle timeout,
        // and keep-alive is forced to 0 for standby.
        return new JsonObject
        {
            ["tag"] = $"c{index}",
            ["protocol"] = "hysteria",
            ["settings"] = new JsonObject { ["version"] = 2, ["address"] = candidate.Address, ["port"] = endpoint.Port },
            ["streamSettings"] = new JsonObject
            {
                ["network"] = "hysteria",
                ["hysteriaSettings"] = new JsonObject { ["version"] = 2, ["auth"] = config.CredentialId },
                ["security"] = "tls",
                ["tlsSettings"] = tls,
                ["finalmask"] = new JsonObject
                {
                    ["udp"] = new JsonArray(
                        new JsonObject { ["type"] = "salamander", ["settings"] = new JsonObject { ["password"] = obfs } },
                        new JsonObject
                        {
                            ["type"] = "udphop",
                            ["settings"] = new JsonObject
                            {
                                ["mode"] = "intervalremote",
                                ["interval"] = $"{parameters.Hy2HopIntervalMinMs / 1000}-{parameters.Hy2HopIntervalMaxMs / 1000}",
                                ["remotePorts"] = $"{endpoint.Port},{endpoint.HopPorts}",
                            },
                        }),
                    // The standby handle sends no keep-alives.
                    ["quicParams"] = new JsonObject
                    {
                        ["congestion"] = "bbr",
                        ["bbrProfile"] = "standard",
                        ["initStreamReceiveWindow"] = parameters.Hy2StreamWindowBytes,
                        ["maxStreamReceiveWindow"] = parameters.Hy2StreamWindowMaxBytes,
                        ["initConnectionReceiveWindow"] = parameters.Hy2ConnWindowBytes,
                        ["maxConnectionReceiveWindow"] = parameters.Hy2ConnWindowMaxBytes,
                        ["maxIdleTimeout"] = (standby ? parameters.Hy2IdleTimeoutStandbyMs : parameters.Hy2IdleTimeoutActiveMs) / 1000,
                        ["keepAlivePeriod"] = standby ? 0 : parameters.Hy2KeepAliveMs / 1000,
                    },
                },
            },
        };
    }

    /// <summary>
    /// The credential id serves as the VLESS user id. A flow key is added only for REALITY, which
    /// passes "xtls-rprx-vision".
    /// </summary>
    private static JsonObject Vless(TunnelConfiguration config, int index, string address, int port, string? flow, JsonObject stream)
    {
        var user = new JsonObject { ["id"] = config.CredentialId, ["encryption"] = "none" };
        if (flow is not null)
        {
            user["flow"] = flow;
        }

        return new JsonObject
        {
            ["tag"] = $"c{index}",
            ["protocol"] = "vless",
            ["settings"] = new JsonObject
            {
                ["vnext"] = new JsonArray(new JsonObject
                {
                    ["address"] = address,
                    ["port"] = port,
                    ["users"] = new JsonArray(user),
                }),
            },
            ["streamSettings"] = stream,
        };
    }
}
