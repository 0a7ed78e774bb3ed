using System.Text.Json;
using MivoRa.Session.Bootstrap;

namespace MivoRa.Session.Vpn;

/// <summary>
/// The pure half of lease renewal: what one reply means, and when to renew.
/// </summary>
public static class RenewalPolicy
{
    /// <summary><para>What to do about a lease reply, from what it said.</para>
    /// <para>A 200 extends the lease, provided its body can be read and it arrived with a Date
    /// header. The new deadline is the lease end rebased onto the elapsed clock the node keeps its
    /// deadline on, anchored at the moment the reply was <i>received</i>. Any endpoints the reply
    /// offered go with it.</para>
    /// <para>A malformed 200 and a 200 <i>without</i> a Date header are transient.</para>
    /// <para>A 3xx carries no error code. A 404 with <c>{"error":{"code":"not_found"}}</c> ends the
    /// session (<see cref="TunnelEndReason.SessionEnded"/>).</para>
    /// <para>403 with <c>{"error":{"code":"no_access"|"account_banned"}}</c> withdraws access
    /// (<see cref="TunnelEndReason.AccessEnded"/>). Anything else, with or without a code, is
    /// transient.</para></summary>
    public static Renewal Classify(int status, string body, DateTimeOffset? serverDate,
        long receivedAtElapsedMs)
    {
        // Only a 200 can extend the lease; every other status is read for an error code below.
        if (status == 200)
        {
            RenewResponse response;
            try
            {
                response = ApiJson.Decode<RenewResponse>(body);
            }
            catch (JsonException)
            {
                // Retry is false here, unlike the missing-Date case, which is transient with retry
                // true.
                return new Renewal.Transient("renew: malformed 200 response", false);
            }

            // Without the server's own Date there is no anchor for ExpiresAt, so the lease end
            // cannot be placed on the elapsed clock.
            if (serverDate is not { } date)
            {
                return new Renewal.Transient("renew: 200 without a Date header", true);
            }

            // The server-side lifetime is added to the local receive time, so a skewed device
            // clock never shifts the deadline. For example, 90 s between date and the lease end,
            // received at 5000 ms, gives a deadline of 95000 ms.
            var expected = ManifestEntries.LeaseEnd(response.ExpiresAt, date);
            return new Renewal.Extended(expected, receivedAtElapsedMs +
                (long)Math.Floor((expected - date).TotalMilliseconds),
                response.Endpoints is { Count: > 0 } offered ? offered : null);
        }

        // A redirect body is never parsed for a code, so every 3xx ends up transient with no code.
        var code = status is >= 300 and <= 399 ? null : ErrorCode(body);
        // A code only ends the session on its matching status. "not_found" on a 403, or
        // "no_access" on a 404, stays transient.
        return code is null
            ? new Renewal.Transient($"renew: HTTP {status}", false)
            : code is "not_found" && status == 404
                ? new Renewal.Ended(TunnelEndReason.SessionEnded)
                : status == 403 && code is "no_access" or "account_banned"
                    ? new Renewal.Ended(TunnelEndReason.AccessEnded)
                    : new Renewal.Transient($"renew: HTTP {status} {code}", true);
    }

    private sealed record RenewResponse(DateTimeOffset ExpiresAt,
        ValueList<TransportEndpoint>? Endpoints = null);

    /// <summary>When to renew within the life the lease was granted with: when
    /// <paramref name="remainingPercent"/> of it is left, or zero for the deadline itself. Every
    /// input is on the one elapsed clock the node measures its deadline on, so the answer
    /// is on that clock too.</summary>
    public static long RenewAt(long grantedAtElapsedMs, long deadlineElapsedMs,
        int remainingPercent) =>
        deadlineElapsedMs - (deadlineElapsedMs - grantedAtElapsedMs) * remainingPercent / 100;

    /// <remarks>Malformed or shapeless input is no code, not an error - the caller falls through
    /// to "no code", which only ever means retry.</remarks>
    public static string? ErrorCode(string text)
    {
        try
        {
            using var document = JsonDocument.Parse(text);
            var root = document.RootElement;
            // Number and boolean codes come back as their raw JSON text, so 42 reads as "42".
            // Null, array and object codes count as no code.
            return root.ValueKind == JsonValueKind.Object
                && root.TryGetProperty("error", out var error)
                && error.ValueKind == JsonValueKind.Object
                && error.TryGetProperty("code", out var code)
                    ? code.ValueKind switch
                    {
                        JsonValueKind.String => code.GetString(),
                        JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False
                            => code.GetRawText(),
                        _ => null,
                    }
                    : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
