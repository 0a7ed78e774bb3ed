/*
 * A sealed profile icon control that adds no code of its own beyond loading its XAML markup.
 */
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class GamingProfileIcon : global::MivoRa.Client.Common.UI.Assets.Icons.Base.ProfileIconUserControl
    {
        /// <summary>
        /// GamingProfileIcon
        /// </summary>
        public GamingProfileIcon()
        {
            // Loads the paired XAML markup; without this call the icon would have no visual
            // content.
            InitializeComponent();
        }
    }
}
