using System;

namespace MivoRa.Client.Logic.Auth.Sessions;

/// <summary>
/// In-memory state of an e-mail sign-in that has been started but not finished.
/// </summary>
/// <param name="Address">Where the code was sent.</param>
/// <param name="ChallengeId">Identifies the challenge when it is answered.</param>
/// <param name="CodeLength">Length of the code that is expected.</param>
/// <param name="ExpiresAt">When the challenge stops being valid.</param>
/// <param name="ResendAt">The earliest moment another code may be requested.</param>
/// <param name="WrongCodes">How many entered codes were wrong.</param>
public sealed record PendingEmailSignIn(string Address, Guid ChallengeId, int CodeLength, DateTimeOffset ExpiresAt, DateTimeOffset ResendAt, int WrongCodes);
