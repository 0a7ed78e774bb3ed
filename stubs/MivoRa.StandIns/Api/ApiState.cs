// Stands in for the product's API server's data: accounts, tokens, sign-in challenges and links,
// the catalog (with the transport selection and tunnel settings it serves) and the connection
// leases, with the sessions issued for them (Leases, which the hub, exit and trace page answer for). Kept apart from the host, so a restarted server keeps it.
using System.Security.Cryptography;
using MivoRa.Session;

namespace MivoRa.StandIns.Api;

public sealed record Account(Guid Id, string Email)
{
    public bool HasAccess { get; set; } = true;
    public DateTimeOffset? AccessUntil { get; set; } = DateTimeOffset.UtcNow.AddDays(30);
    public string Plan { get; set; } = "monthly";
}

/// <summary>What a token grants: the account, the device, and until when.</summary>
public sealed record Grant(Account Account, Guid DeviceId, DateTimeOffset ExpiresAt, string Lineage);

public sealed record EmailChallenge(string Email, string Code, DateTimeOffset ExpiresAt)
{
    public int Refused { get; set; }
}

public sealed record Link(string UserCode, string PollSecret, DateTimeOffset ExpiresAt, Guid DeviceId)
{
    /// <summary>"pending", "approved" (with the account), "declined", or "taken" once the tokens went out.</summary>
    public string Status { get; set; } = "pending";
    public Account? Approver { get; set; }
}

public sealed record Lease(string Id, Account Account, Guid DeviceId, TunnelConfiguration Config, DateTimeOffset CreatedAt)
{
    public string State { get; set; } = "pending";
    public string? End { get; set; }
    public string? Failure { get; set; }
}

public sealed class ApiState
{
    public Lock Gate { get; } = new();

    /// <summary>The exit countries and whether each takes connections now.</summary>
    public Dictionary<string, string> Countries { get; } = new() { ["de"] = "available", ["nl"] = "available", ["fr"] = "unavailable" };

    /// <summary>Each country's endpoints, all listed in the signed manifest.</summary>
    public Dictionary<string, List<TransportEndpoint>> Endpoints { get; } = new();

    /// <summary>Endpoints served in a country's connections that the manifest does not list.</summary>
    public Dictionary<string, List<TransportEndpoint>> Unlisted { get; } = new();

    public ValueList<string> DnsServers { get; } = ["127.0.0.1"];

    /// <summary>The catalog's transport selection; none served when null.</summary>
    public TransportSelection? TransportSelection { get; set; }

    /// <summary>The catalog's tunnel settings, served with the trace page's URL.</summary>
    public TunnelSettings Tunnel { get; set; } = TunnelSettings.Shipped;

    public Leases Leases { get; } = new();

    /// <summary>The oldest client version the catalog still serves; none when null.</summary>
    public string? MinVersion { get; set; }

    public TimeSpan ResendAfter { get; set; } = TimeSpan.FromSeconds(60);
    public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(10);
    public TimeSpan LinkLifetime { get; set; } = TimeSpan.FromMinutes(10);
    public int LinkIntervalSeconds { get; set; } = 5;
    public TimeSpan AccessLifetime { get; set; } = TimeSpan.FromHours(1);
    public TimeSpan Activation { get; set; } = TimeSpan.FromMilliseconds(500);
    public TimeSpan LeaseLifetime { get; set; } = TimeSpan.FromHours(1);

    public Dictionary<string, Account> Accounts { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, Grant> AccessTokens { get; } = new();
    public Dictionary<string, Grant> RefreshTokens { get; } = new();
    public Dictionary<Guid, EmailChallenge> Challenges { get; } = new();
    public Dictionary<string, DateTimeOffset> LastCodeSent { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, Link> Links { get; } = new();
    public Dictionary<string, Lease> Connections { get; } = new();
    public Dictionary<string, string> IdempotencyKeys { get; } = new();

    public ApiState()
    {
        foreach (string country in Countries.Keys)
        {
            Endpoints[country] = [new TransportEndpoint($"{country}-reality-1", "reality", "127.0.0.1", 443, "standin.invalid",
                serverPublicKey: Random(32), shortId: Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8)))];
        }
    }

    public Account AccountFor(string email)
    {
        if (!Accounts.TryGetValue(email, out Account? account))
            Accounts[email] = account = new Account(Guid.NewGuid(), email);
        return account;
    }

    /// <summary>A fresh access and refresh token for the device, of a new lineage or the one refreshed.</summary>
    public (string Access, string Refresh, Grant Grant) Issue(Account account, Guid deviceId, string? lineage = null)
    {
        Grant grant = new(account, deviceId, DateTimeOffset.UtcNow + AccessLifetime, lineage ?? Random(16));
        string access = Random(32), refresh = Random(32);
        AccessTokens[access] = grant;
        RefreshTokens[refresh] = grant;
        return (access, refresh, grant);
    }

    /// <summary>Ends a token lineage: every access and refresh token of it stops working.</summary>
    public void Revoke(string lineage)
    {
        foreach (var token in AccessTokens.Where(t => t.Value.Lineage == lineage).Select(t => t.Key).ToList())
            AccessTokens.Remove(token);
        foreach (var token in RefreshTokens.Where(t => t.Value.Lineage == lineage).Select(t => t.Key).ToList())
            RefreshTokens.Remove(token);
    }

    /// <summary>A selection for hubs on loopback: short races, timeouts and waits (the tests serve it too).</summary>
    public static TransportSelection LoopbackSelection() => new()
    {
        RaceStaggerMs = 10, RaceConcurrency = 3, MaxCandidates = 3, ChallengeTimeoutMs = 1000, RaceTimeoutMs = 3000,
        RaceRetryWaitsMs = [1000], GiveUpMs = 3000, GraceMs = 600, GracePendingBestMs = 1000, SessionNotReadyMs = 1000,
        LivenessIntervalMs = 1000, LivenessSkipBytes = 0, ActiveChallengeTimeoutMs = 1000, StallWindowMs = 1000,
        StallTxBytes = 1, StallRxBytes = 0, EgressIntervalMs = 10000, ReconnectNoticeMs = 1000,
        StandbyIntervalUnmeteredMs = 60000, StandbyIntervalMeteredMs = 60000, BulkBytesUnmetered = 2, BulkBytesMetered = 1,
        BulkTimeLimitMs = 1000, SampleMaxAgeMs = 60000, FastKbps = 1000, RttAlpha = 1, GoodputAlpha = 1,
        UpgradeGoodputRatio = 2, UpgradeRttRatio = 1, UpgradeRttMinGainMs = 0, UpgradeGoodputMinGainKbps = 0,
        UpgradeCooldownMs = 0, NetworksMax = 1, NetworkTtlMs = 3600000, Hy2HopIntervalMinMs = 5000,
        Hy2HopIntervalMaxMs = 5000, Hy2KeepAliveMs = 2000, Hy2IdleTimeoutActiveMs = 4000, Hy2IdleTimeoutStandbyMs = 4000,
        Hy2StreamWindowBytes = 16384, Hy2StreamWindowMaxBytes = 16384, Hy2ConnWindowBytes = 16384,
        Hy2ConnWindowMaxBytes = 16384, HubChallengeBudget = 1, HubChallengeWindowMs = 60000, RecoveryRenewAfterMs = 1000,
        RecoveryRenewSpacingMs = 1000, RecoveryBackoffMinMs = 100, RecoveryBackoffMaxMs = 1000, DirectRetryWaitsMs = [1000],
        ReportMaxRows = 1, ReportJitterMs = 60000,
    };

    public static string Random(int bytes) =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(bytes)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public static string Digits(int length) =>
        string.Concat(Enumerable.Range(0, length).Select(_ => (char)('0' + RandomNumberGenerator.GetInt32(10))));
}
