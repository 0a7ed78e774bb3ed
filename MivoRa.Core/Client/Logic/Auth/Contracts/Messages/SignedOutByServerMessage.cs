/*
 * Empty marker; LogoutReason.SignedOutByServer is the matching logout reason.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class SignedOutByServerMessage;
