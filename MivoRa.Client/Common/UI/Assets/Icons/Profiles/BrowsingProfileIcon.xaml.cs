/*
 * Code-behind for a XAML icon control that adds only a constructor to its base class.
 */
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class BrowsingProfileIcon : ProfileIconUserControl
    {
        public BrowsingProfileIcon()
        {
            // Loads the content defined in the paired XAML file into this instance.
            InitializeComponent();
        }
    }
}
