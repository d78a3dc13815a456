/*
 * Exposes a total-time string and a movement-strength number as two-way bindable properties on a
 * reusable view. It points two child controls at the view itself so they can bind to these values.
 * Each property's change callback writes the incoming value back through its own setter.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionResultsView : ContentView
    {
        public static readonly BindableProperty TotalTimeProperty =
            BindableProperty.Create(nameof(TotalTime), typeof(string), typeof(SessionResultsView), String.Empty, BindingMode.TwoWay, null, TotalTimePropertyChanged);

        /// <summary>
        /// A null new value is stored as an empty string, so the getter's ToString call has a value
        /// to work on.
        /// </summary>
        private static void TotalTimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Component = (SessionResultsView)bindable;
            Component.TotalTime = newValue?.ToString() ?? string.Empty;
        }

        public string TotalTime
        {
            get => GetValue(TotalTimeProperty).ToString();
            set => SetValue(TotalTimeProperty, value);
        }

        public static readonly BindableProperty MovementStrengthProperty =
           BindableProperty.Create(nameof(MovementStrength), typeof(double), typeof(SessionResultsView), 0.00, BindingMode.TwoWay, null, MovementStrengthPropertyChanged);

        private static void MovementStrengthPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Component = (SessionResultsView)bindable;
            // The value is unboxed directly, so a bound value must already be a double; the
            // default is 0.0.
            Component.MovementStrength = (double)newValue;
        }

        public double MovementStrength
        {
            get => (double)GetValue(MovementStrengthProperty);
            set => SetValue(MovementStrengthProperty, value);
        }

        public SessionResultsView()
        {
            InitializeComponent();
            // Both children take this view as their binding context, so their bindings resolve
            // against its properties rather than an inherited context.
            TotalTimeLabel.BindingContext = this;
            MovementStregthControl.BindingContext = this;
        }

    }
}
