/*
 * Turns a field count into a list of row indexes that a skeleton placeholder layout can bind to.
 * Changing NumberOrFields rebuilds SkeletonRows as 0 to count minus one. The constructor runs that
 * rebuild once by hand, so the default count still produces rows.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormEntrySkeleton : ContentView
    {
        /// <summary>
        /// Declaring type is ContentDisplaySkeleton, not this class. Default 1 equals the initial
        /// value, so the changed callback does not run for it; the constructor builds its rows.
        /// </summary>
        public static readonly BindableProperty NumberOrFieldsProperty =
        BindableProperty.Create(nameof(NumberOrFields), typeof(int), typeof(ContentDisplaySkeleton),
            defaultValue: 1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: NumberOrFieldsPropertyChanged);

        public static readonly BindableProperty SkeletonRowsProperty =
            BindableProperty.Create(nameof(SkeletonRows), typeof(IList<int>), typeof(FormEntrySkeleton),
                defaultBindingMode: BindingMode.TwoWay, propertyChanged: SkeletonRowsPropertyChanged);

        public FormEntrySkeleton()
        {
            InitializeComponent();
            // Bindings declared on that layout resolve against this control's own properties, such
            // as SkeletonRows.
            StackLayoutControl.BindingContext = this;
            // Passing null as the old value makes the comparison below differ, so the default
            // count of 1 yields rows [0].
            NumberOrFieldsPropertyChanged(this, null, NumberOrFields);
        }

        public int NumberOrFields
        {
            get => (int)GetValue(NumberOrFieldsProperty);

            set => SetValue(NumberOrFieldsProperty, value);
        }

        static void NumberOrFieldsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FormEntrySkeleton)bindable;
            if (oldValue != newValue)
            {
                control.NumberOrFields = (int)newValue;
                var rows = new List<int>();
                var n = 0;
                while (n < control.NumberOrFields) rows.Add(n++);
                // A fresh list is assigned each time, so SkeletonRows differs from its previous
                // value and raises its change notification.
                control.SkeletonRows = rows;
            }
        }

        public IList<int> SkeletonRows
        {
            get => (IList<int>)GetValue(SkeletonRowsProperty);

            set => SetValue(SkeletonRowsProperty, value);
        }

        static void SkeletonRowsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FormEntrySkeleton)bindable;
            if (oldValue != newValue)
            {
                control.SkeletonRows = (IList<int>)newValue;
            }
        }
    }
}
