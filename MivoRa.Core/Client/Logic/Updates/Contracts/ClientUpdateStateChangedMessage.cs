/*
 * Message carrying an app update state; State can be set only during object initialization.
 */
using MivoRa.Update.Contracts;

namespace MivoRa.Client.Logic.Updates.Contracts;

public class ClientUpdateStateChangedMessage
{
	public AppUpdateStateContract State { get; init; }
}
