/*
 * Message that carries the new AuthenticationStatus, set at construction and read-only afterwards.
 */
using MivoRa.Client.Logic.Auth.Contracts.Enums;

namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class AuthenticationStatusChanged(AuthenticationStatus authenticationStatus)
{
	public AuthenticationStatus AuthenticationStatus { get; } = authenticationStatus;
}
