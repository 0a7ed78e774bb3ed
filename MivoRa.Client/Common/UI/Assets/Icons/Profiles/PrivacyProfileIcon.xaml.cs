/*
 * A user control for the privacy profile icon, built from its markup and derived from
 * ProfileIconUserControl.
 */
#pragma warning disable 1591

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    /// <summary>
    /// Privacy profile icon
    /// </summary>
    public sealed partial class PrivacyProfileIcon : Base.ProfileIconUserControl
    {
        public PrivacyProfileIcon()
        {
            // Loads the control's markup-defined content when the control is constructed.
            this.InitializeComponent();
        }
    }
}
