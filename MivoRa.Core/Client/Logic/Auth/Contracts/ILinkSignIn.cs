using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// Both calls take an optional cancellation token. Offline failures are thrown as
/// ApiUnreachableException, not as raw transport errors.
/// </summary>
public interface ILinkSignIn
{
	/// <summary>
	/// Starts a link challenge. Offline/Cloudflare failures are converted
	/// to <see cref="Api.ApiUnreachableException"/>.
	/// </summary>
	Task<LinkChallenge> StartLinkAsync(Guid? deviceId, CancellationToken cancellationToken = default);

	/// <summary>
	/// Polls a challenge. Offline/Cloudflare failures are converted to
	/// <see cref="Api.ApiUnreachableException"/>.
	/// </summary>
	Task<LinkPoll> PollLinkAsync(string pollSecret, CancellationToken cancellationToken = default);
}
