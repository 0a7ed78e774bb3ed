using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// Transport for the "email me a code" sign-in flow. Follows the same
/// split as <see cref="ILinkSignIn"/>: this interface owns every call to
/// the auth service; <see cref="IEmailSignInFlow"/> owns the state
/// machine, resend timer and copy mapping.
/// </summary>
public interface IEmailSignIn
{
	/// <summary>
	/// Asks the server to email a code to <paramref name="email"/>.
	/// Returns the opaque challenge id the follow-up call needs.
	/// Exceptions: a refusal carrying a code (<c>BAD_REQUEST</c> =
	/// invalid address, <c>RATE_LIMITED</c> = per address or per
	/// network), and offline/Cloudflare as unavailable.
	/// </summary>
	Task<EmailChallenge> StartAsync(string email,
									CancellationToken cancellationToken = default);

	/// <summary>
	/// Exceptions: wrong/expired/exhausted codes come as refusals
	/// carrying the specific reason.
	/// </summary>
	Task<SessionTokens> VerifyAsync(Guid challengeId,
									string code,
									Guid? deviceId,
									CancellationToken cancellationToken = default);
}
