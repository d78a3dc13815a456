/*
 * Placeholder list row, presumably shimmered while real items load, with a bindable ShowCaption
 * flag that controls whether its caption is shown. InitializeComponent builds the layout, and the
 * flag's change callback keeps CaptionControl.IsVisible in step with the property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFShimmerLayout.Controls;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewItemSkeleton : ContentView
    {
        public ListViewItemSkeleton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Defaults to true, so the caption shows unless a binding or setter turns it off. Two-way
        /// mode lets a change made here flow back to a bound source.
        /// </summary>
        public static readonly BindableProperty ShowCaptionProperty =
            BindableProperty.Create(propertyName: "ShowCaption",
                returnType: typeof(bool),
                declaringType: typeof(ListViewItemSkeleton),
                defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ShowCaptionPropertyChanged);

        public bool ShowCaption
        {
            get => (bool)GetValue(ShowCaptionProperty);
            set => SetValue(ShowCaptionProperty, value);
        }

        /// <summary>
        /// Runs when ShowCaption takes a new value, whether it is set in code or through a binding.
        /// </summary>
        private static void ShowCaptionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listViewItemSkeleton = bindable as ListViewItemSkeleton;
            if (oldValue != newValue)
            {
                listViewItemSkeleton.ShowCaption = (bool)newValue;
                // Copies the flag onto the caption element's visibility, so setting false hides
                // it.
                listViewItemSkeleton.CaptionControl.IsVisible = listViewItemSkeleton.ShowCaption;
            }
        }
    }
}
