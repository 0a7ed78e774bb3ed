/*
 * Code-behind for a XAML-defined icon whose constructor loads its markup.
 */
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class SecurityProfileIcon
    {
        public SecurityProfileIcon()
        {
            InitializeComponent();
        }
    }
}
