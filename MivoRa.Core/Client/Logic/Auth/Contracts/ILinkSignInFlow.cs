namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// The link sign-in flow as a state machine with events. The page
/// itself is a thin subscriber: it renders <see cref="State"/> and
/// nothing else, so ILinkSignIn, the poll-secret and IUserAuthenticator
/// never reach it.
/// </summary>
public interface ILinkSignInFlow
{
    /// <summary>
    /// Latest state, also what <see cref="StateChanged"/> delivers
    /// (so a subscriber must not miss a fast completion).
    /// </summary>
    LinkSignInState State { get; }

    /// <summary>
    /// Raised after <see cref="State"/> is updated, never while the
    /// state lock is held: a subscriber that reads <see cref="State"/>
    /// or calls back in sees state already replaced. The page marshals
    /// onto the UI thread.
    /// </summary>
    event EventHandler StateChanged;

    /// <summary>
    /// Starts the flow: resolves this device id, creates the challenge,
    /// then polls until it is answered, expires, or
    /// <see cref="Stop"/> is called. Every server failure becomes a
    /// terminal state, so this never throws for them.
    /// </summary>
    Task RunAsync();

    /// <summary>
    /// Takes the flow down: it goes away without an answer (page left
    /// it). A later <see cref="RunAsync"/> is a brand-new link (fresh
    /// code and poll secret), not a resume, so leaving and reentering
    /// the page loses nothing but the old unanswered code.
    /// </summary>
    void Stop();
}
