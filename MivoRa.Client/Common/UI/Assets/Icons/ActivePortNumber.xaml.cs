using System.CodeDom.Compiler;
using MivoRa.Client.Common.UI.Automation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Assets.Icons;

/// <summary>
/// Active port number icon. The glyph's Viewbox follows the control's Stretch setting.
/// </summary>
public sealed partial class ActivePortNumber : IconUserControl
{
    public ActivePortNumber()
    {
        // Loads this control's markup, creating the Viewbox whose Stretch is bound one-way to the
        // control's Stretch, so later changes reach it.
        InitializeComponent();
    }

    /// <summary>
    /// Creates an automation peer for the custom control.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() =>
        new CustomControlAutomationPeer(this);
}
