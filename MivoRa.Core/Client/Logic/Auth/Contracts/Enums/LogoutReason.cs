/*
 * Why a session ended, passed to LogoutAsync and carried by LoggedOutMessage.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Enums;

public enum LogoutReason
{
    UserAction,
    SessionExpired,
    SignedOutByServer,
    TokenRejected,
}
