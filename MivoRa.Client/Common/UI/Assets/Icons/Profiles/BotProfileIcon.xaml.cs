/*
 * Profile icon control on the ProfileIconUserControl base, drawn entirely from its paired XAML
 * markup.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Windows.Foundation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class BotProfileIcon : ProfileIconUserControl, Microsoft.UI.Xaml.Markup.IComponentConnector
    {
        public BotProfileIcon()
        {
            // Loads the paired XAML content; if this call is skipped, the control shows nothing.
            this.InitializeComponent();
        }
    }

}
