using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Controls.Custom
{
    /// <summary>A button without a background of its own, for secondary actions.</summary>
    public partial class GhostButton : Button
    {
        public GhostButton()
        {
            // Drawn with the button's template; only its background is taken away.
            DefaultStyleKey = typeof(Button);
            Background = null;
        }
    }

    /// <summary>A sidebar button with a label; bold while the page it opens is shown.</summary>
    public partial class WidgetButton : Button
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(WidgetButton), new PropertyMetadata(null, (d, e) => ((WidgetButton)d).Content = e.NewValue));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(WidgetButton), new PropertyMetadata(false,
                (d, e) => ((WidgetButton)d).FontWeight = (bool)e.NewValue ? FontWeights.Bold : FontWeights.Normal));

        public WidgetButton()
        {
            DefaultStyleKey = typeof(Button);
        }

        public string? Text
        {
            get => (string?)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }
    }
}
