/*
 * Defines a sealed profile icon control built on ProfileIconUserControl, whose look comes entirely
 * from its paired XAML markup.
 */
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    /// <summary>
    /// FingerprintingProfileIcon.
    /// </summary>
    public sealed partial class FingerprintingProfileIcon : ProfileIconUserControl
    {
        /// <summary>
        /// FingerprintingProfileIcon
        /// </summary>
        public FingerprintingProfileIcon()
        {
            // Loads the visual content declared in the companion XAML; without this call the
            // control would render empty.
            this.InitializeComponent();
        }
    }
}
