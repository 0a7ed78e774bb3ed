// Stands in for the server's record of the tunnel sessions it issued (what the product's API keeps
// for v1/connections): each session's credential, country, renewal token and lease end, and the
// loopback address its exit sends from (127.1.x.y), by which the trace page tells the exit apart.
using System.Collections.Concurrent;
using System.Net;

namespace MivoRa.StandIns;

public sealed record IssuedSession(string SessionId, string CredentialId, string Country, string RenewalToken, IPAddress Exit)
{
    public DateTimeOffset ExpiresAt { get; set; }
}

public sealed class Leases
{
    private readonly ConcurrentDictionary<string, IssuedSession> sessions = new();
    private int exits;

    /// <summary>The sessions the hub, the exit and the trace page answer for.</summary>
    public IEnumerable<IssuedSession> Issued => sessions.Values;

    public IssuedSession Issue(string country, TimeSpan lease)
    {
        var n = Interlocked.Increment(ref exits);
        var session = new IssuedSession(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), country,
            Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16)),
            new IPAddress([127, 1, (byte)(n / 250), (byte)(n % 250 + 1)]))
        { ExpiresAt = DateTimeOffset.UtcNow + lease };
        sessions[session.SessionId] = session;
        return session;
    }

    /// <summary>Null when the session is not (or no longer) issued or the token is not its own.</summary>
    public IssuedSession? Renew(string sessionId, string renewalToken, TimeSpan lease)
    {
        if (!sessions.TryGetValue(sessionId, out var session) || session.RenewalToken != renewalToken) return null;
        session.ExpiresAt = DateTimeOffset.UtcNow + lease;
        return session;
    }

    public bool End(string sessionId) => sessions.TryRemove(sessionId, out _);
}
