/*
 * Empty marker message that subscribers react to by type alone.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Messages;

public class LoggingOutMessage;
