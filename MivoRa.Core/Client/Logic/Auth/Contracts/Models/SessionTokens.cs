/*
 * Value record for an issued session: its tokens, expiry, device id and account id.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Models;

public record SessionTokens(string AccessToken, string RefreshToken, DateTimeOffset ExpiresAt, Guid DeviceId, Guid AccountId)
{
	/// <summary>
	/// Prints only the expiry, in round-trip "O" format, so token strings never appear in the
	/// output.
	/// </summary>
	public override string ToString() => $"SessionTokens(ExpiresAt={ExpiresAt:O})";
}
