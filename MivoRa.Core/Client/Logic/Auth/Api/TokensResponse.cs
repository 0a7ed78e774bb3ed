using System;
using MivoRa.Client.Logic.Auth.Contracts.Models;

namespace MivoRa.Client.Logic.Auth.Api
{
	/// <summary>
	/// Wire shape of the gateway's <c>Tokens</c> response. MivoRa.Client.Logic.Auth.Api.TokensResponse.ToTokens converts it into the contract's <c>SessionTokens</c>.
	/// </summary>
	internal record TokensResponse(
		string AccessToken,
		string RefreshToken,
		DateTimeOffset ExpiresAt,
		Guid DeviceId,
		TokensResponse.AccountId Account)
	{
		/// <summary>The gateway identifies the account by its id.</summary>
		public record AccountId(Guid Id);

		/// <summary>
		/// Flattens the nested account object to its id; a response whose account is missing makes
		/// this throw rather than produce tokens without an account.
		/// </summary>
		public SessionTokens ToTokens() => new(AccessToken, RefreshToken, ExpiresAt, DeviceId, Account.Id);
	}
}
