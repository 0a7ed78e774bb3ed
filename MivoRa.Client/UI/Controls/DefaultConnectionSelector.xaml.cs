/*
 * A WinUI user control that wraps an internal ComboBox and keeps two dependency properties in step
 * with it. Setting ItemsSource or SelectedItem on the control pushes the value into the combo box
 * through property-changed callbacks. A user's pick in the combo box flows back by writing
 * SelectedItem, then re-raises the combo box's SelectionChanged event to the control's
 * subscribers.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace MivoRa.Client.UI.Controls
{
    public sealed partial class DefaultConnectionSelector : UserControl
    {
        public event SelectionChangedEventHandler SelectionChanged;

        public DefaultConnectionSelector()
        {
            this.InitializeComponent();
            // The handler is attached after InitializeComponent, because that call creates
            // InternalComboBox.
            this.InternalComboBox.SelectionChanged += this.OnSelectionChanged;
        }

        public object ItemsSource
        {
            get => this.GetValue(DefaultConnectionSelector.ItemsSourceProperty);
            set => this.SetValue(DefaultConnectionSelector.ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => this.GetValue(DefaultConnectionSelector.SelectedItemProperty);
            set => this.SetValue(DefaultConnectionSelector.SelectedItemProperty, value);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not DefaultConnectionSelector connectionsSelector)
                return;
            connectionsSelector.InternalComboBox.ItemsSource = e.NewValue;
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not DefaultConnectionSelector connectionsSelector)
                return;
            // When the change came from OnSelectionChanged, the combo box already holds this
            // value, so this check skips a redundant write back into it.
            if (connectionsSelector.InternalComboBox.SelectedItem != e.NewValue)
                connectionsSelector.InternalComboBox.SelectedItem = e.NewValue;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This write runs OnSelectedItemChanged, which finds the values equal and leaves the
            // combo box alone.
            this.SelectedItem = this.InternalComboBox.SelectedItem;
            // A local copy keeps the handler from being removed between the null check and the
            // call.
            SelectionChangedEventHandler selectionChanged = this.SelectionChanged;
            if (selectionChanged == null)
                return;
            selectionChanged(this, e);
        }

        public void Open() => this.InternalComboBox.IsDropDownOpen = true;

        /// <summary>
        /// Both properties default to null.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof (ItemsSource), typeof (object), typeof (DefaultConnectionSelector), new PropertyMetadata(null, new PropertyChangedCallback(DefaultConnectionSelector.OnItemsSourceChanged)));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof (SelectedItem), typeof (object), typeof (DefaultConnectionSelector), new PropertyMetadata(null, new PropertyChangedCallback(DefaultConnectionSelector.OnSelectedItemChanged)));
    }
}
