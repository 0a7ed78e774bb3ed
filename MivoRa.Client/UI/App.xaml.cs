using Autofac;
using Microsoft.UI.Xaml;
using MivoRa.Client.Installers;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Services.Activation;
using MivoRa.Client.UI.Dialogs.Tray;
using MivoRa.Common.Core.Extensions;
using MivoRa.IssueReporting.Static;
using MivoRa.Observability;

namespace MivoRa.Client.UI;

/// <summary>
/// The client's start: logging and reporting, the container, the main and tray windows, and the
/// automatic sign-in with a stored session.
/// </summary>
public partial class App : Application
{
    private static IContainer? _container;
    private MainWindow? _mainWindow;
    private TrayAppWindow? _trayWindow;

    public App()
    {
        IssueReportingInitializer.Run(ProcessKind.Client);
        InitializeComponent();
    }

    /// <summary>The views resolve their view models here.</summary>
    public static T GetService<T>() where T : notnull => _container!.Resolve<T>();

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        // Built, and its views resolved, on the UI thread: the dispatcher the view models marshal to
        // is this thread's.
        _container = ClientContainer.Build(builder => builder.RegisterModule<ViewsModule>());

        _mainWindow = new MainWindow();
        _trayWindow = new TrayAppWindow();
        // The tray window keeps the app running: closing the main window hides it, and the "Open"
        // of the tray's sign-in page shows it again. Closing the tray window ends the app.
        _mainWindow.AppWindow.Closing += (window, closing) =>
        {
            closing.Cancel = true;
            window.Hide();
        };
        _trayWindow.Closed += (_, _) => Exit();
        GetService<MainWindowActivator>().ActivationRequested += (_, _) =>
        {
            _mainWindow.AppWindow.Show();
            _mainWindow.Activate();
        };

        _mainWindow.Activate();
        _trayWindow.Activate();

        GetService<IUserAuthenticator>().AutoLoginUserAsync().FireAndForget();
    }
}
