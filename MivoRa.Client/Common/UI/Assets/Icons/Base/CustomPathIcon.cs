using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;

namespace MivoRa.Client.Common.UI.Assets.Icons.Base
{
    /// <summary>An icon drawn from one path, given in path markup.</summary>
    public partial class CustomPathIcon : PathIcon
    {
        protected CustomPathIcon(string data)
        {
            Data = (Geometry)XamlBindingHelper.ConvertValue(typeof(Geometry), data);
        }
    }
}
