/*
 * A Xamarin.Forms view that combines a label, a required marker, a date picker inside a frame and
 * an error message, and exposes them as bindable properties. Each property-changed callback writes
 * the normalised new value back through its property. The constructor points every named child at
 * the view itself so their XAML bindings read these properties. Switching IsValid runs animations
 * that tint the frame and grow or collapse the error message.
 */
using DRALETO.Mobile.Controls.Animations;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabeledDatePicker : ContentView
    {
        /// <summary>
        /// Height the error message grows to when the control turns invalid; set to 30 in the
        /// constructor and read only by IsValidPropertyChanged.
        /// </summary>
        double _errorHeight;
        public LabeledDatePicker()
        {
            InitializeComponent();
            // Only the children get this view as context, so the view's own BindingContext is
            // still inherited from its parent and outside bindings on Label, Date and the rest
            // resolve against the page's model.
            EntryLabelControl.BindingContext = this;
            DatePickerControl.BindingContext = this;
            EntryErrorMessageControl.BindingContext = this;
            EntryFrame.BindingContext = this;
            RequiredControl.BindingContext = this;
            _errorHeight = 30;
        }
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(LabeledDatePicker), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: LabelPropertyChanged);
        public string Label
        {
            get => GetValue(LabelProperty)?.ToString() ?? string.Empty;
            set => SetValue(LabelProperty, value);
        }
        private static void LabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledDatePicker)bindable;
            // A null value is written back as an empty string; writing back an equal value raises
            // no further change.
            control.Label = newValue?.ToString() ?? string.Empty;
        }

        public static readonly BindableProperty RequiredProperty = BindableProperty.Create(nameof(Required), typeof(bool), typeof(LabeledDatePicker), false, BindingMode.TwoWay, propertyChanged: RequiredPropertyChanged);
        public bool Required
        {
            get => (bool)GetValue(RequiredProperty);
            set
            {
                SetValue(RequiredProperty, value);
            }
        }
        private static void RequiredPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledDatePicker)bindable;
            if (oldValue != newValue)
            {
                control.Required = (bool)newValue;
            }
        }

        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(LabeledDatePicker), default(DateTime), BindingMode.TwoWay, propertyChanged: DatePropertyChanged);
        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set
            {
                SetValue(DateProperty, value);
            }
        }
        private static void DatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledDatePicker)bindable;
            // Only the date parts are compared, so a change that only moves the time of day is not
            // written back and keeps its time.
            var oldDate = ((DateTime)oldValue).Date;
            var newDate = ((DateTime)newValue).Date;
            // A new date with a time is written back as its midnight date. Anything on or before 1
            // January 1900, such as default(DateTime), is left as set.
            if (oldDate != newDate && newDate > new DateTime(1900,1,1))
            {
                control.Date = newDate;
            }

        }
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(LabeledDatePicker), defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsValidPropertyChanged);
        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }
        private static void IsValidPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledDatePicker)bindable;
            // A null value counts as valid.
            control.IsValid = newValue != null ? (bool)newValue : true;
            if (!control.IsValid)
            {
                // Invalid: the frame background fades from white to a pale red through ColorTo.
                control.EntryFrame.ColorTo(Color.White, Color.FromRgb(0xf4, 0xce, 0xca), c => control.EntryFrame.BackgroundColor = c);

                // The height runs from its current value to _errorHeight over 250 ms in 15 ms
                // steps. Both branches use the name "show", so starting one replaces a running one
                // on this element.
                control.EntryErrorMessageControl.Animate("show", input => control.EntryErrorMessageControl.HeightRequest = input, control.EntryErrorMessageControl.Height, control._errorHeight, 15, 250, Easing.SinIn);
                control.EntryErrorMessageControl.FadeTo(1, 500);
                // Returning here keeps the valid-state animations below from running.
                return;
            }
            // Valid: the frame fades back to white, the message collapses to height 0 and fades
            // out in 100 ms.
            control.EntryFrame.ColorTo(Color.FromRgb(0xf4, 0xce, 0xca), Color.White, c => control.EntryFrame.BackgroundColor = c);
            control.EntryErrorMessageControl.Animate("show", input => control.EntryErrorMessageControl.HeightRequest = input, control.EntryErrorMessageControl.Height, 0, 15, 250, Easing.SinOut);
            control.EntryErrorMessageControl.FadeTo(0, 100);
        }

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(LabeledDatePicker), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ErrorMessagePropertyChanged);
        public string ErrorMessage
        {
            get => GetValue(ErrorMessageProperty)?.ToString() ?? string.Empty;
            set => SetValue(ErrorMessageProperty, value);
        }

        private static void ErrorMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledDatePicker)bindable;
            // Same as Label: null becomes an empty string before it is written back.
            control.ErrorMessage = newValue?.ToString() ?? string.Empty;
        }
    }
}
