/*
 * Defines a profile icon control that takes its behavior from the shared base and its look from
 * paired markup.
 */
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class AnonymousProfileIcon : global::MivoRa.Client.Common.UI.Assets.Icons.Base.ProfileIconUserControl
    {
        public AnonymousProfileIcon()
        {
            // Loads the paired markup; without this call the control has none of its icon content.
            this.InitializeComponent();
        }
    }
}
