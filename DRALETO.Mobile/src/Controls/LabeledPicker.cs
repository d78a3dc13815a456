/*
 * A labelled field whose input is a Picker above an optional free-text Entry, with an optional
 * description line between the caption and the input. SelectedItem is two-way with both the page
 * and the inner picker, so a choice flows out and a preset value flows in. A new ItemsSource goes
 * to the picker through a handler that saves SelectedItem first and writes it back afterwards.
 */
using System.Collections;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A labelled, validated picker listing its items by ToString(). With ShowUserText it adds an
    /// entry for a typed answer (FreeText).
    /// </summary>
    public class LabeledPicker : LabeledControl
    {
        /// <summary>
        /// The description line stays hidden while its text is null or empty.
        /// </summary>
        public static readonly BindableProperty LabelDescriptionProperty =
            BindableProperty.Create(nameof(LabelDescription), typeof(string), typeof(LabeledPicker), string.Empty,
                propertyChanged: (b, o, n) => ((LabeledPicker)b)._description.IsVisible = !string.IsNullOrEmpty((string)n));

        /// <summary>
        /// New items clear the picker's choice, so an item chosen before its list arrived is chosen again.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(LabeledPicker), propertyChanged: (b, o, n) =>
            {
                var labeledPicker = (LabeledPicker)b;
                // Saved before the new list is assigned, because that assignment clears the
                // picker's choice and, through the two-way binding, this control's SelectedItem as
                // well.
                var selected = labeledPicker.SelectedItem;
                labeledPicker._picker.ItemsSource = (IList)n;
                // Writes the saved item back, so a value the page set before its list arrived is
                // chosen once the list contains it.
                labeledPicker.SelectedItem = selected;
            });

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(LabeledPicker), null, BindingMode.TwoWay);

        public static readonly BindableProperty ShowUserTextProperty =
            BindableProperty.Create(nameof(ShowUserText), typeof(bool), typeof(LabeledPicker), false);

        public static readonly BindableProperty FreeTextProperty =
            BindableProperty.Create(nameof(FreeText), typeof(string), typeof(LabeledPicker), string.Empty, BindingMode.TwoWay);

        private readonly Label _description = new Label { IsVisible = false };
        /// <summary>
        /// Its ItemsSource is set by the handler above instead of a binding, which is what lets the
        /// selection be kept across a list change.
        /// </summary>
        private readonly Picker _picker = new Picker { BackgroundColor = Color.Transparent };

        public LabeledPicker()
        {
            _description.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(LabelDescription));
            _description.SetDynamicResource(StyleProperty, "CaptionText");
            _picker.SetBinding(Picker.SelectedItemProperty, nameof(SelectedItem), BindingMode.TwoWay);
            _picker.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            var freeText = new Entry { BackgroundColor = Color.Transparent };
            freeText.SetBinding(Entry.TextProperty, nameof(FreeText), BindingMode.TwoWay);
            // The entry appears only when ShowUserText is true. Its text stays in FreeText while
            // the entry is hidden.
            freeText.SetBinding(IsVisibleProperty, nameof(ShowUserText));
            freeText.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            // SetInput builds Content as the caption row, the border and the error line. The next
            // line inserts the description at position 1, just under the caption.
            SetInput(new StackLayout { Children = { _picker, freeText } });
            ((StackLayout)Content).Children.Insert(1, _description);
        }

        public string LabelDescription
        {
            get => (string)GetValue(LabelDescriptionProperty);
            set => SetValue(LabelDescriptionProperty, value);
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool ShowUserText
        {
            get => (bool)GetValue(ShowUserTextProperty);
            set => SetValue(ShowUserTextProperty, value);
        }

        public string FreeText
        {
            get => (string)GetValue(FreeTextProperty);
            set => SetValue(FreeTextProperty, value);
        }
    }
}
