using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Sessions;

/// <summary>The stored session could not be read; not the same as "no session".</summary>
public sealed class SessionUnreadableException() : IOException("The stored session could not be read.");

/// <summary>
/// For callers that must not treat an unreadable session as an empty one.
/// </summary>
public static class SessionStoreReads
{
    /// <summary>
    /// Loads the session — <see cref="SessionUnreadableException"/> when the stored session cannot
    /// be read (<see cref="ISessionStore.TryLoad"/> false). An unreadable session is not an absent
    /// one: it may hold this device's refresh lineage, and nothing may proceed as though it does
    /// not have one.
    /// </summary>
    public static StoredSession Readable(this ISessionStore sessions) =>
        sessions.TryLoad(out var session) ? session : throw new SessionUnreadableException();
}

/// <summary>
/// The session envelope as it lives on disk: the session tokens plus the device's own id, and the
/// one email sign-in awaiting its code.
/// </summary>
/// <param name="Tokens">Delivered session tokens, or <see langword="null"/> when there is no stored session.</param>
/// <param name="DeviceId">This device's own id, or <see langword="null"/> when it is not known.</param>
/// <param name="PendingEmailSignIn">The email sign-in awaiting its code, if any.</param>
/// <param name="SigningOut">
/// A sign-out whose tunnel teardown was not confirmed in the run that began it; the next launch
/// finishes it once the service's state is in.
/// </param>
public record StoredSession(
    SessionTokens? Tokens,
    Guid? DeviceId,
    PendingEmailSignIn? PendingEmailSignIn = null,
    bool SigningOut = false)
{
    /// <summary>No stored session.</summary>
    public static StoredSession Empty { get; } = new(null, null);
}
