/*
 * Empty marker message; its type alone is the signal.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class ClientOutdatedMessage;
