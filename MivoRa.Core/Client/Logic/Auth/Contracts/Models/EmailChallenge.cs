/*
 * Holds one requested email sign-in code: its id, expiry, earliest resend time and code length.
 */
using System;

namespace MivoRa.Client.Logic.Auth.Contracts.Models
{
    public record EmailChallenge(
        Guid ChallengeId,
        DateTimeOffset ExpiresAt,
        DateTimeOffset ResendAfter,
        int CodeLength,
        DateTimeOffset? ServerDate
    );
}
