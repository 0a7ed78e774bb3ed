/*
 * Logout notice; if Reason is left unset it defaults to UserAction, the zero value.
 */
using MivoRa.Client.Logic.Auth.Contracts.Enums;

namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class LoggedOutMessage
{
	public LogoutReason Reason { get; init; }
}
