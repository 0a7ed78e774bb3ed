using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.UI.Main.Components;

/// <summary>
/// Where the tray's main page shows a connection error. No error view is part of this app yet, so
/// it is empty.
/// </summary>
public sealed partial class ConnectionErrorComponent : UserControl;
