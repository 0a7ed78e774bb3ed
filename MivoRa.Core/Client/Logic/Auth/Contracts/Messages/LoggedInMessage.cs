/*
 * Sign-in notice; IsAutoLogin is required, so every instance must set it.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class LoggedInMessage
{
	public required bool IsAutoLogin { get; init; }
}
