/*
 * Code-behind for a profile icon control whose visuals are defined in its paired XAML markup.
 */
#pragma warning disable 1591

using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    /// <summary>
    /// <see cref="IconUserControl"/> for <see cref="Home"/>.
    /// </summary>
    public sealed partial class HomeProfileIcon : ProfileIconUserControl
    {
        public HomeProfileIcon()
        {
            // Builds the XAML-declared content; without this call the control shows nothing.
            this.InitializeComponent();
        }
    }
}
