using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace MivoRa.Session.Vpn;

public sealed record Answer(
    Outcome Outcome,
    ExitState? ExitState = null,
    long? ServerTimeMs = null,
    long? LeaseExpires = null,
    string? AccessCountry = null,
    long? ExitEpoch = null)
{
    /// <summary>
    /// Usable requires a verified response whose exit state is not Unavailable.
    /// </summary>
    public bool Usable => Outcome == Outcome.Verified && ExitState != MivoRa.Session.Vpn.ExitState.Unavailable;
}

// The result of a bulk negotiation with an exit.
public sealed record Bulk(bool Accepted, long? Kbps);

// The probe wire contract.  One request and one response, carrying the
// session id.  The credential never appears here: every response is
// authenticated with an HMAC key derived one-way from the credential's UUID
// via HMAC-SHA256.  Distinct magic and request shape mean a stray datagram is
// never mistaken for either side.
public static class Hvp1
{
    public const int RequestLength = 44;
    public const int ResponseLength = 80;
    public const byte OpChallenge = 1;
    public const byte OpBulk = 2;

    private static readonly byte[] Magic = "HVP1"u8.ToArray();

    private static readonly Dictionary<string, int> Inbound = new()
    {
        ["reality"] = 1,
        ["xhttp"] = 2,
        ["hysteria2"] = 3,
    };

    private static readonly Dictionary<int, Outcome> Failures = new()
    {
        [1] = Outcome.UnknownSession,
        [2] = Outcome.BadRequest,
        [3] = Outcome.RateLimited,
    };

    public static string Wire(this Outcome o) => o switch
    {
        Outcome.Verified => "verified",
        Outcome.Timeout => "timeout",
        Outcome.Reset => "reset",
        Outcome.BadMac => "bad_mac",
        Outcome.UnknownSession => "unknown_session",
        Outcome.RateLimited => "rate_limited",
        Outcome.BadRequest => "bad_request",
        _ => throw new ArgumentOutOfRangeException(nameof(o)),
    };

    // The authentication secret: a key derived one-way from the credential
    // plus a public label.  Knowing the derived key cannot recover the
    // credential.
    public static byte[] Key(string credentialId)
        => HMACSHA256.HashData(UuidBytes(credentialId), "mivora/probe/v1"u8);

    public static byte[] Request(byte op, string sessionId, byte[] nonce, int bulkLength)
    {
        // Layout: magic at 0-3, op at 4, zeros at 5-7, session UUID at 8-23, the first 16 nonce
        // bytes at 24-39, and bulkLength big-endian at 40-43.
        var request = new byte[RequestLength];
        Magic.CopyTo(request, 0);
        request[4] = op;
        UuidBytes(sessionId).CopyTo(request, 8);
        nonce.AsSpan(0, 16).CopyTo(request.AsSpan(24));
        BinaryPrimitives.WriteInt32BigEndian(request.AsSpan(40), bulkLength);
        return request;
    }

    public static Answer Verify(byte[] key, byte[] request, byte[] response, string kind)
    {
        // A short response is reported as Reset, not BadMac.
        if (response.Length < ResponseLength)
        {
            return new Answer(Outcome.Reset);
        }
        var tag = response.AsSpan(48, 32);
        if (!response.AsSpan(0, 4).SequenceEqual(Magic))
        {
            return new Answer(Outcome.BadMac);
        }
        byte status = response[4];
        if (status != 0)
        {
            // A failure outcome also requires an all-zero tag: any other
            // shape is indistinguishable from a forger.
            return Failures.TryGetValue(status, out var mapped) && !tag.ContainsAnyExcept((byte)0)
                ? new Answer(mapped)
                : new Answer(Outcome.BadMac);
        }
        // The MAC input is 100 bytes: an 8-byte label, the 44-byte request, and the first 48
        // response bytes. A shorter request leaves zeros in its slot.
        var mac = new byte[100];
        "HVP1-MAC"u8.CopyTo(mac);
        request.AsSpan(0, Math.Min(request.Length, RequestLength)).CopyTo(mac.AsSpan(8));
        response.AsSpan(0, 48).CopyTo(mac.AsSpan(52));
        var expect = HMACSHA256.HashData(key, mac);
        // The kind must be a known inbound whose code matches response byte 5, in addition to the
        // tag matching.
        if (!Inbound.TryGetValue(kind, out int wire)
            || response[5] != wire
            || !CryptographicOperations.FixedTimeEquals(tag, expect))
        {
            return new Answer(Outcome.BadMac);
        }
        // A state outside the known range maps to the enum's first member.
        var state = (ExitState)(response[6] > 3 ? 0 : response[6]);
        // Response layout: server time at 8-15, lease at 16-23, country at 24-25.
        long at = BinaryPrimitives.ReadInt64BigEndian(response.AsSpan(8));
        long lease = BinaryPrimitives.ReadInt64BigEndian(response.AsSpan(16));
        // Bit 0 of byte 7 marks the epoch at 26-29 as present; otherwise ExitEpoch stays null.
        long? epoch = (response[7] & 1) != 0
            ? BinaryPrimitives.ReadUInt32BigEndian(response.AsSpan(26))
            : null;
        return new Answer(Outcome.Verified, state, at, lease,
            Encoding.ASCII.GetString(response, 24, 2), epoch);
    }

    /// <summary>
    /// Uses big-endian UUID byte order. Guid.Parse throws on a string that is not a GUID.
    /// </summary>
    private static byte[] UuidBytes(string id) => Guid.Parse(id).ToByteArray(bigEndian: true);
}
