/*
 * Code-behind for a XAML icon control built on the profile icon base.
 */
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles {
    
    public sealed partial class ProtectionProfileIcon : global::MivoRa.Client.Common.UI.Assets.Icons.Base.ProfileIconUserControl
    {
        public ProtectionProfileIcon() {
            // Loads the paired XAML markup before the control is used.
            this.InitializeComponent();
        }
    }
}
