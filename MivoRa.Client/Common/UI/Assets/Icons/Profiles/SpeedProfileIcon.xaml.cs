/*
 * A profile icon control whose constructor loads its paired XAML markup; its behaviour beyond that
 * comes from ProfileIconUserControl.
 */
#nullable disable
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class SpeedProfileIcon : global::MivoRa.Client.Common.UI.Assets.Icons.Base.ProfileIconUserControl
    {
        public SpeedProfileIcon()
        {
            // Builds the visual tree declared in the XAML file, so named elements stay null until
            // this runs.
            this.InitializeComponent();
        }
    }
}
