using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace MivoRa.Client.Common.UI.Assets.Icons.Base
{
    /// <summary>An icon drawn in XAML; its Viewbox follows <see cref="Stretch"/>.</summary>
    public partial class IconUserControl : UserControl
    {
        /// <summary>
        /// Uniform by default, so the drawing keeps its proportions.
        /// </summary>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(
            nameof(Stretch), typeof(Stretch), typeof(IconUserControl), new PropertyMetadata(Stretch.Uniform));

        public Stretch Stretch
        {
            get => (Stretch)GetValue(StretchProperty);
            set => SetValue(StretchProperty, value);
        }
    }

    /// <summary>A profile's icon, drawn in shades of the profile's colour.</summary>
    public partial class ProfileIconUserControl : IconUserControl
    {
        /// <summary>
        /// Until something sets the colour, the icon is drawn in this fixed opaque colour.
        /// </summary>
        public static readonly DependencyProperty AccentColorProperty = DependencyProperty.Register(
            nameof(AccentColor), typeof(Color), typeof(ProfileIconUserControl), new PropertyMetadata(Color.FromArgb(255, 0, 120, 212)));

        /// <summary>
        /// The icon's shades are all derived from this one colour.
        /// </summary>
        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }
    }
}
