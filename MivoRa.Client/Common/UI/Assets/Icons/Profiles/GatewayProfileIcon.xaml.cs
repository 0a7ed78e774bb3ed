using MivoRa.Client.Common.Enums;
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles;

public sealed partial class GatewayProfileIcon : ProfileIconUserControl
{
    public GatewayProfileIcon()
    {
        // Loads the paired XAML markup; elements named there stay null until this call runs.
        InitializeComponent();
    }
}
