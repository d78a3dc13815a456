/*
 * A Xamarin.Forms view that keeps one tag from a list marked as selected and mirrors that choice
 * in two two-way bindable properties, the selected item and its index. Setting either property, or
 * a tag raising its select event, ends in SelectTag, which clears the previous tag's flag, sets
 * the new one's and writes both properties back. Replacing the list moves the event subscriptions
 * from the old tags to the new ones and reapplies the current index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    public partial class TagSelectionControl : ContentView
    {
        public TagSelectionControl()
        {
            InitializeComponent();
            // Bindings inside WrapControl resolve against this control's own properties.
            WrapControl.BindingContext = this;
        }

        /// <summary>
        /// A null item changes nothing. Writing SelectedItem and SelectedIndex re-enters their
        /// change handlers, which call back here. The nesting stops once the stored values stop
        /// changing. The tag ends flagged even when it was already selected, because its flag is
        /// cleared and then set again.
        /// </summary>
        private static void SelectTag(TagSelectionControl control, ITagItem item)
        {
            if (item != null)
            {
                if (control.SelectedItem != null)
                    control.SelectedItem.IsSelected = false;

                item.IsSelected = true;
                control.SelectedItem = item;
                control.SelectedIndex = item.Index;
            }
        }

        /// <summary>
        /// Two-way, so a view model assigning an item also routes through SelectTag.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(ITagItem),
                typeof(TagSelectionControl),
                default(ITagItem),
                BindingMode.TwoWay,
                propertyChanged: SelectedItemPropertyChanged);

        public ITagItem SelectedItem
        {
            get => (ITagItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The old tag is cleared only when a different non-null tag replaces it. Assigning
            // null leaves the old tag flagged, because SelectTag ignores null.
            if (oldValue is ITagItem oldItem && newValue != null && !ReferenceEquals(oldItem, newValue))
                oldItem.IsSelected = false;

            SelectTag((TagSelectionControl)bindable, (ITagItem)newValue);
        }


        /// <summary>
        /// The default is 0, so without a binding the tag whose Index is 0 becomes selected when
        /// the items arrive.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(
                nameof(SelectedIndex),
                typeof(int),
                typeof(TagSelectionControl),
                default(int),
                BindingMode.TwoWay,
                propertyChanged: SelectedIndexPropertyChanged);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private static void SelectedIndexPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                var tagSelectionControl = (TagSelectionControl)bindable;

                tagSelectionControl.SelectedIndex = (int)newValue;

                // With no items yet, or no tag whose Index matches, item is null and nothing is
                // selected. The index is applied later by the ItemsSource handler.
                var item = tagSelectionControl.ItemsSource?.FirstOrDefault(i => i.Index == (int)newValue);
                SelectTag(tagSelectionControl, item);
            }
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource),
                typeof(IList<ITagItem>),
                typeof(TagSelectionControl),
                default(IList<ITagItem>),
                BindingMode.TwoWay,
                propertyChanged: ItemsSourcePropertyChanged);

        public IList<ITagItem> ItemsSource
        {
            get => (IList<ITagItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        private static void ItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tagSelectionControl = (TagSelectionControl)bindable;
            // The items left no longer select tags here.
            if (oldValue is IList<ITagItem> oldItems)
            {
                foreach (var item in oldItems)
                {
                    item.SelectTagEvent -= tagSelectionControl.ItemSelectTag;
                }
            }

            if (newValue != null)
            {
                var items = (IList<ITagItem>)newValue;
                foreach (var item in items)
                {
                    // The sender is the tag raising its event, so that tag is selected.
                    item.SelectTagEvent += tagSelectionControl.ItemSelectTag;
                }

                tagSelectionControl.ItemsSource = items;
                // An index set before the items arrived selects its tag now.
                SelectTag(tagSelectionControl, items.FirstOrDefault(i => i.Index == tagSelectionControl.SelectedIndex));
            }
        }

        /// <summary>
        /// Every tag's event uses this handler. The cast throws if a tag raises the event with a
        /// sender that is not an ITagItem.
        /// </summary>
        private void ItemSelectTag(object sender, EventArgs e)
        {
            SelectTag(this, (ITagItem)sender);
        }
    }
}
