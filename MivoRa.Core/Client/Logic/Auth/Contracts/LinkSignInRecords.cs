using System;
using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// One minted pairing code, as the desktop shows it. Nothing here is a
/// credential that opens this device — the user types the code on a signed-in
/// device, and only then does the poll secret turn a minted session into
/// tokens.
/// </summary>
public sealed record LinkChallenge(
    string UserCode,
    string Url,
    string PollSecret,
    int IntervalSeconds,
    DateTimeOffset ExpiresAt)
{
    /// <summary>Leaves out the poll secret: it does not belong in a log.</summary>
    public override string ToString() =>
        $"LinkChallenge(UserCode={UserCode}, ExpiresAt={ExpiresAt:O})";
}

/// <summary>
/// What the desktop screen binds. One record instead of loose members, so a
/// step change and its code travel together.
/// </summary>
/// <remarks>
/// <see cref="UserCode"/> and <see cref="Url"/> may be <c>null</c>.
/// Give the view <see cref="DisplayCode"/> and it has nothing to dereference.
/// </remarks>
public sealed record LinkSignInState(
    LinkSignInStep Step,
    string? UserCode = null,
    string? Url = null,
    string? ErrorText = null,
    string? ErrorKey = null)
{
    /// <summary>The user code, split in two groups of four when it has eight characters; empty when there is none.</summary>
    public string DisplayCode => UserCode is { Length: 8 } c ? c[..4] + " " + c[4..] : UserCode ?? string.Empty;
}

/// <summary>
/// One poll's answer, carrying tokens once the code has been confirmed.
/// </summary>
public sealed record LinkPoll(string Status, SessionTokens? Session);
