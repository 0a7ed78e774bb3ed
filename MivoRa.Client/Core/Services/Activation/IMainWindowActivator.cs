namespace MivoRa.Client.Core.Services.Activation;

public interface IMainWindowActivator
{
    /// <summary>Shows the main window and brings it to the front.</summary>
    void Activate();
}
