/*
 * Time picker inside LabeledControl whose chosen time is kept in the bindable Time property, which
 * defaults to zero (midnight).
 */
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A labelled, validated time picker.
    /// </summary>
    public class LabeledTimePicker : LabeledControl
    {
        public static readonly BindableProperty TimeProperty =
            BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(LabeledTimePicker), default(TimeSpan), BindingMode.TwoWay);

        public LabeledTimePicker()
        {
            var picker = new TimePicker { BackgroundColor = Color.Transparent };
            // Path bindings resolve against the picker's binding context; two-way mode sends a
            // time the user picks back to that source's Time.
            picker.SetBinding(TimePicker.TimeProperty, nameof(Time), BindingMode.TwoWay);
            picker.SetBinding(IsEnabledProperty, nameof(IsEnabled));
            SetInput(picker);
        }

        public TimeSpan Time
        {
            get => (TimeSpan)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }
    }
}
