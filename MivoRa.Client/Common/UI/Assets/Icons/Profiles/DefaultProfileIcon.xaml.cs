/*
 * Defines a sealed profile icon control whose constructor builds the content declared in its XAML
 * markup.
 */
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    /// <summary>
    /// DefaultProfileIcon.
    /// </summary>
    public sealed partial class DefaultProfileIcon : global::MivoRa.Client.Common.UI.Assets.Icons.Base.ProfileIconUserControl
    {
        public DefaultProfileIcon()
        {
            // Without this call the elements declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
