/*
 * Four sign-in lifecycle states: two settled, two still in transition.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Enums;

public enum AuthenticationStatus
{
    LoggedOut,
    LoggedIn,
    LoggingOut,
    LoggingIn,
}
