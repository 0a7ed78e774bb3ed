/*
 * Empty signal that the cached account info changed; it carries no data.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class AccountChangedMessage;
