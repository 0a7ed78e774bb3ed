using MivoRa.Client.Core.Services.Activation;

namespace MivoRa.Client.Services.Activation;

/// <summary>The app shows and brings forward its main window when asked.</summary>
public class MainWindowActivator : IMainWindowActivator
{
    public event EventHandler? ActivationRequested;

    public void Activate() => ActivationRequested?.Invoke(this, EventArgs.Empty);
}
