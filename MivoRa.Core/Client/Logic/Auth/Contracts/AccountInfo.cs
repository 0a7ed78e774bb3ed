using System;

namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// The signed-in account as the client shows it.
/// </summary>
public sealed record AccountInfo(
    string Email,
    bool HasAccess,
    DateTimeOffset? AccessUntil,
    string Plan);
