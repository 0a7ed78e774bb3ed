using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.Common.UI.AttachedProperties;

/// <summary>A text box's error: while it has one, the message shows beneath the box.</summary>
public class FieldValidation
{
    public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.RegisterAttached(
        "ErrorMessage", typeof(string), typeof(FieldValidation), new PropertyMetadata(null, (d, _) => Show(d)));

    public static readonly DependencyProperty HasErrorsProperty = DependencyProperty.RegisterAttached(
        "HasErrors", typeof(bool), typeof(FieldValidation), new PropertyMetadata(false, (d, _) => Show(d)));

    public static string? GetErrorMessage(DependencyObject element) => (string?)element.GetValue(ErrorMessageProperty);

    public static void SetErrorMessage(DependencyObject element, string? value) => element.SetValue(ErrorMessageProperty, value);

    public static bool GetHasErrors(DependencyObject element) => (bool)element.GetValue(HasErrorsProperty);

    public static void SetHasErrors(DependencyObject element, bool value) => element.SetValue(HasErrorsProperty, value);

    private static void Show(DependencyObject element)
    {
        // On anything but a TextBox both values are kept, but nothing shows.
        if (element is TextBox box)
        {
            // A message set without HasErrors stays hidden. Clearing HasErrors hides the message
            // without erasing it.
            box.Description = GetHasErrors(box) ? GetErrorMessage(box) : null;
        }
    }
}
