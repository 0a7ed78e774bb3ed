/*
 * A second profile icon control on the same base, also drawn from its own XAML markup.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Windows.Foundation;
using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class SimpleProfileIcon : ProfileIconUserControl, Microsoft.UI.Xaml.Markup.IComponentConnector
    {
        public SimpleProfileIcon()
        {
            // Runs in the constructor so the markup's elements exist before any caller uses the
            // control.
            this.InitializeComponent();
        }
    }

}
