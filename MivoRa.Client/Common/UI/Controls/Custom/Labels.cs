using MivoRa.Client.Common.Enums;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.Controls.Custom
{
    /// <summary>A short label.</summary>
    public partial class TagControl : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(TagControl), new PropertyMetadata(null, (d, e) => ((TagControl)d)._text.Text = (string?)e.NewValue));

        private readonly TextBlock _text = new();

        public TagControl()
        {
            Content = _text;
        }

        public string? Text
        {
            get => (string?)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }

    /// <summary>A country's flag, shown as its code; a connection chosen some other way shows how.</summary>
    public partial class SimpleCountryFlag : UserControl
    {
        public static readonly DependencyProperty CountryCodeProperty = DependencyProperty.Register(
            nameof(CountryCode), typeof(string), typeof(SimpleCountryFlag), new PropertyMetadata(null, (d, _) => ((SimpleCountryFlag)d).Show()));

        public static readonly DependencyProperty FlagTypeProperty = DependencyProperty.Register(
            nameof(FlagType), typeof(FlagType), typeof(SimpleCountryFlag), new PropertyMetadata(FlagType.Country, (d, _) => ((SimpleCountryFlag)d).Show()));

        private readonly TextBlock _text = new();

        public SimpleCountryFlag()
        {
            Content = _text;
        }

        public string? CountryCode
        {
            get => (string?)GetValue(CountryCodeProperty);
            set => SetValue(CountryCodeProperty, value);
        }

        public FlagType FlagType
        {
            get => (FlagType)GetValue(FlagTypeProperty);
            set => SetValue(FlagTypeProperty, value);
        }

        /// <summary>
        /// A Country flag with no code shows nothing. Every other type shows its enum name, such as
        /// "Fastest", and ignores the code.
        /// </summary>
        private void Show() => _text.Text = FlagType == FlagType.Country ? CountryCode : FlagType.ToString();
    }
}
