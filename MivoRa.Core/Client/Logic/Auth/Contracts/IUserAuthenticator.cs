/*
 * Contract for session state: it reports authentication status and performs sign-in, auto-login
 * and logout.
 */
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Contracts;

public interface IUserAuthenticator
{
	AuthenticationStatus AuthenticationStatus { get; }
	bool IsLoggedIn { get; }
	bool? IsAutoLogin { get; }
	bool HasAuthenticatedSessionData();
	Task AutoLoginUserAsync();
	/// <summary>
	/// Takes the SessionTokens that IEmailSignIn.VerifyAsync returns.
	/// </summary>
	Task SignInAsync(SessionTokens tokens);
	Task LogoutAsync(LogoutReason reason);
}
