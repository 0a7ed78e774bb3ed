namespace MivoRa.Client.Common.Messages;

/// <summary>Sent once as the app exits.</summary>
public class ApplicationStoppedMessage;
