namespace MivoRa.Update.Contracts;

/// <summary>
/// The update state a <c>ClientUpdateStateChangedMessage</c> carries. No line of the product names
/// a state yet, so none is declared.
/// </summary>
public enum AppUpdateStateContract
{
}
