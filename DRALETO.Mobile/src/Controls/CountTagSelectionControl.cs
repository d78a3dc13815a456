/*
 * Shows a centred row of tags, one per CountTagItem, with that item's count under each tag, and
 * marks as selected each item whose Index equals SelectedIndex. A selection can come from an
 * item's SelectTagEvent, which gets a handler in ItemsSourceChanged, or from the two-way
 * SelectedIndex binding. Both paths end in Select, which updates every item's IsSelected and then
 * stores the index. A new list gets the current SelectedIndex again, so the page's choice survives
 * when its items are replaced.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// One tag per baby with its kick count; the tag whose Index equals SelectedIndex is selected,
    /// and selecting a tag sets SelectedIndex.
    /// </summary>
    public class CountTagSelectionControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList<CountTagItem>), typeof(CountTagSelectionControl),
                propertyChanged: (b, o, n) => ((CountTagSelectionControl)b).ItemsSourceChanged());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CountTagSelectionControl), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CountTagSelectionControl)b).Select((int)n));

        public CountTagSelectionControl()
        {
            // The layout's BindingContext is this control, so the ItemsSource binding reads the
            // control's own property while the control's own context stays with the page.
            var tags = new FlexLayout { JustifyContent = FlexJustify.Center, Direction = FlexDirection.Row, BindingContext = this };
            tags.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ItemsSource));
            // Inside the template the binding context is the CountTagItem the layout hands in, so
            // each tag and count label follow their own item.
            BindableLayout.SetItemTemplate(tags, new DataTemplate(() =>
            {
                var tag = new Tag { Margin = new Thickness(7.5, 0) };
                tag.SetBinding(Tag.TagTitleProperty, nameof(CountTagItem.TagTitle));
                tag.SetBinding(Tag.IsSelectedProperty, nameof(CountTagItem.IsSelected));
                tag.SetBinding(Tag.SelectedCommandProperty, nameof(CountTagItem.SelectTagCommand));
                var count = new Label { FontSize = 12, HorizontalOptions = LayoutOptions.Center };
                count.SetBinding(Label.TextProperty, nameof(CountTagItem.Count));
                return new StackLayout { Children = { tag, count } };
            }));
            Content = tags;
        }

        public IList<CountTagItem> ItemsSource
        {
            get => (IList<CountTagItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private void ItemsSourceChanged()
        {
            // A null list leaves the selection as it is.
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // The item's own Index is captured, not its place in the list, so the handler
                // selects that item even if the list order differs from the indexes.
                item.SelectTagEvent += (s, e) => Select(item.Index);
            }
            // Applies the current index to the new items; for example, SelectedIndex 1 with items
            // of Index 0, 1 and 2 marks only the middle one.
            Select(SelectedIndex);
        }

        private void Select(int index)
        {
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    item.IsSelected = item.Index == index;
                }
            }
            // When the index is unchanged, setting it raises no change, so the call from
            // SelectedIndex's own change handler does not run Select again.
            SelectedIndex = index;
        }
    }
}
