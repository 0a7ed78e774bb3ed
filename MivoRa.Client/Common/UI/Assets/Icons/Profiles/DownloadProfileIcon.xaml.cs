/*
 * Code-behind for a profile icon control whose constructor only loads its XAML-defined content.
 */
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class DownloadProfileIcon : ProfileIconUserControl
    {
        public DownloadProfileIcon()
        {
            // Generated from the paired XAML markup; builds the icon's visual elements.
            InitializeComponent();
        }
    }
}
