using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace MivoRa.Client.Common.UI.Converters
{
    public partial class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed true shows; false, null and any other value collapse.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language) =>
            value is true ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// One-way only: a TwoWay binding throws when it writes back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    public partial class NotBooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The inverse: anything but true, null included, shows.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language) =>
            value is true ? Visibility.Collapsed : Visibility.Visible;

        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    public partial class NotNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language) =>
            value is null ? Visibility.Collapsed : Visibility.Visible;

        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    public partial class ProfileColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language) =>
            new SolidColorBrush((Color)value);

        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    /// <summary>The colour moved towards white by the parameter (0–255).</summary>
    public partial class ProfileColorToLightColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language) =>
            Shade.Toward((Color)value, 255, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    /// <summary>The colour moved towards black by the parameter (0–255).</summary>
    public partial class ProfileColorToDarkColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language) =>
            Shade.Toward((Color)value, 0, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, string language) =>
            throw new NotSupportedException();
    }

    internal static class Shade
    {
        public static Color Toward(Color color, byte target, object parameter)
        {
            // No parameter counts as 0, which returns the colour unchanged; a parameter of 255
            // gives the target itself.
            var amount = int.Parse(parameter?.ToString() ?? "0") / 255.0;
            // Channel 100 moved towards 255 by a parameter of 51: 100 + 155 × 0.2 = 131.
            byte Mix(byte channel) => (byte)Math.Round(channel + (target - channel) * amount);
            // Alpha is kept as it is; only the colour channels move.
            return Color.FromArgb(color.A, Mix(color.R), Mix(color.G), Mix(color.B));
        }
    }
}
