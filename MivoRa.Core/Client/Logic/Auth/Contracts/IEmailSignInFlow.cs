using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// The email-a-code sign-in flow as a state machine with events, the
/// same contract as <see cref="ILinkSignInFlow"/>. Owns the 60 s
/// resend cooldown and the mapping of server failures to the error
/// keys in <see cref="EmailSignInErrors"/>.
/// </summary>
public interface IEmailSignInFlow
{
    /// <summary>
    /// Latest state, also what <see cref="StateChanged"/> delivers
    /// (so a late subscriber must not miss a fast completion).
    /// </summary>
    EmailSignInState State { get; }

    /// <summary>
    /// Raised after <see cref="State"/> is updated, <b>never</b> while
    /// the state lock is held: a subscriber that reads <see cref="State"/>
    /// or calls back in sees state already replaced. The page marshals
    /// onto the UI thread.
    /// </summary>
    event EventHandler StateChanged;

    /// <summary>
    /// Submits the typed address. Failed(invalid) if it is not shaped
    /// like an address or the server refuses it. On success the flow
    /// advances to CodeSent, starting the 60 s resend countdown.
    /// </summary>
    Task SubmitAddressAsync(string address);

    /// <summary>
    /// Asks for a new code from CodeSent or Failed. A no-op until the
    /// 60 s cooldown elapsed. On success starts a fresh 60 s countdown.
    /// </summary>
    Task ResendAsync();

    /// <summary>
    /// Submits the typed code from CodeSent or Failed. Already shaped as
    /// a code but wrong / expired / exhausted → Failed with the
    /// matching key; anything else → Failed(invalid). A good code
    /// signs in.
    /// </summary>
    Task SubmitCodeAsync(string text);

    /// <summary>
    /// Back from CodeSent → NeedsAddress, discarding the challenge.
    /// </summary>
    void UseOtherAddress();

    /// <summary>
    /// Whole seconds until the next code may be requested, for
    /// <c>Resend in {0}s</c>-style copy. 0 when the cooldown is over.
    /// </summary>
    int SecondsUntilResend();
}
