namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>The screen the sign-in link page is on.</summary>
public enum LinkSignInStep
{
    /// <summary>
    /// Flow not started yet, or was aborted (page left with no code on
    /// display): nothing to show, try again with a fresh code.
    /// </summary>
    Idle,

    /// <summary>
    /// Getting a link for this device: the code may still be on display
    /// from a link that was given up on.
    /// </summary>
    Starting,

    /// <summary>
    /// The link is up and waiting: the user has a code to give the link
    /// to this device.
    /// </summary>
    AwaitingApproval,

    /// <summary>
    /// The link was given up on (declined or expired): terminal. The
    /// last code is kept on display so the user can read what the
    /// decline line refers to. The flow does not restart here.
    /// </summary>
    Declined,

    /// <summary>
    /// The server does not offer link sign-in to this client version:
    /// terminal. "you need to update" only.
    /// </summary>
    Unavailable,

    /// <summary>
    /// Offline / Cloudflare failure: terminal when getting the link failed;
    /// a failed check keeps the code on display and checks again. The
    /// "sign in with an email" link stays where it was.
    /// </summary>
    Failed,

    /// <summary>
    /// The link was answered and the session handed to IUserAuthenticator.
    /// Terminal: the page never shows this step (it leaves as soon as
    /// the flow reports it), but the event still says why it went.
    /// </summary>
    SignedIn,
}
