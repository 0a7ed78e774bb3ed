/*
 * Displays the high latency icon, an IconUserControl whose visuals are declared entirely in its
 * XAML markup.
 */
using System.CodeDom.Compiler;
using MivoRa.Client.Common.UI.Automation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Assets.Icons;

/// <summary>
/// High latency icon.
/// </summary>
public sealed partial class LatencyHigh : IconUserControl
{
    public LatencyHigh()
    {
        // Builds the elements declared in the markup, so it must run before the control is shown.
        InitializeComponent();
    }
}
