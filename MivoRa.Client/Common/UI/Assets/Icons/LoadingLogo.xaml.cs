using System.CodeDom.Compiler;
using MivoRa.Client.Common.UI.Automation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Assets.Icons;

/// <summary>
/// Logo shown while loading. The logo's Viewbox follows the control's Stretch setting.
/// </summary>
public sealed partial class LoadingLogo : IconUserControl
{
    public LoadingLogo()
    {
        // Loads the logo markup; its Viewbox Stretch binding is one-way, so later Stretch changes
        // follow.
        InitializeComponent();
    }
}
