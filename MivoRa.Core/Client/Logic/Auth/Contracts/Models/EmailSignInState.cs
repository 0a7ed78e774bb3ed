namespace MivoRa.Client.Logic.Auth.Contracts.Models;

/// <summary>
/// One state of the email sign-in form.
/// </summary>
public record EmailSignInState
{
    /// <summary>The address the code is sent to.</summary>
    public string Address { get; init; } = string.Empty;

    /// <summary>The code that was sent, or null before one was requested.</summary>
    public EmailChallenge? Challenge { get; init; }

    /// <summary>How many wrong codes have been entered.</summary>
    public int WrongCodes { get; init; }

    /// <summary>The payload is still being fetched or posted. Buttons disable on this.</summary>
    public bool IsBusy { get; init; }

    /// <summary>
    /// Text shown as it is. Display only, never branch on it.
    /// </summary>
    public string? ErrorText { get; init; }

    /// <summary>
    /// A translation key for the error.
    /// </summary>
    public string? ErrorKey { get; init; }

    /// <summary>When a new code may be requested.</summary>
    public long ResendAt { get; init; }

    /// <summary>When the current code expires; the largest value when there is none.</summary>
    public long ExpiresAt { get; init; } = long.MaxValue;

    /// <summary>
    /// True when an error key or an error text is set.
    /// </summary>
    public bool HasError => ErrorKey != null || ErrorText != null;

    /// <summary>Leaves out the address and the error text.</summary>
    public override string ToString() =>
        $"EmailSignInState(Challenge={Challenge is not null}, WrongCodes={WrongCodes}, IsBusy={IsBusy}, ErrorKey={ErrorKey})";
}
