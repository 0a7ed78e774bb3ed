/*
 * Displays the low latency icon, an IconUserControl with no logic beyond loading its XAML markup.
 */
using System.CodeDom.Compiler;
using MivoRa.Client.Common.UI.Automation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Assets.Icons;

/// <summary>
/// Low latency icon.
/// </summary>
public sealed partial class LatencyLow : IconUserControl
{
    public LatencyLow()
    {
        // Creates the markup's elements; the icon has no content until this call runs.
        InitializeComponent();
    }
}
