/*
 * Provides a labeled text-entry view whose Label, Text, ErrorMessage, IsValid and Required values
 * are two-way bindable properties. The XAML child controls are given this instance as their
 * binding context, so they display those values. Changing IsValid drives the only animated
 * behaviour here: it moves the entry frame's background between white and an error tint, and it
 * grows or collapses the error message area by animating its HeightRequest and opacity. The
 * constructor must run InitializeComponent before it sets the child binding contexts, because the
 * named children exist only after that call.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls.Animations;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    public partial class LabeledEditor : ContentView
    {
        /// <summary>
        /// Height in device-independent units that the error message area expands to; it is set to
        /// 30 in the constructor and is the end value of the show animation.
        /// </summary>
        private double _errorHeight;

        #region Label BindableProperty

        /// <summary>
        /// Two-way by default, so a value changed inside the control can flow back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(
                propertyName: "Label",
                returnType: typeof(string),
                declaringType: typeof(LabeledEditor),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: LabelPropertyChanged
            );

        public string Label
        {
            get
            {
                // Turns a stored null into an empty string, so callers never get null.
                return GetValue(LabelProperty)?.ToString() ?? string.Empty;
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        private static void LabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = (LabeledEditor)bindable;
            // Stores null as an empty string; any other value is the one already set, which
            // Xamarin.Forms treats as unchanged.
            uc.Label = newValue?.ToString() ?? string.Empty;
        }

        #endregion

        #region Text BindableProperty

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(LabeledEditor),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: TextPropertyChanged
            );

        public string Text
        {
            get
            {
                return GetValue(TextProperty)?.ToString() ?? string.Empty;
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = (LabeledEditor)bindable;
            // Same null-to-empty handling as the Label handler.
            uc.Text = newValue?.ToString() ?? string.Empty;
        }

        #endregion

        #region IsValid BindableProperty

        /// <summary>
        /// Defaults to true, so the error area stays collapsed until something sets it to false.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(
                propertyName: "IsValid",
                returnType: typeof(bool),
                declaringType: typeof(LabeledEditor),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: IsValidPropertyChanged
            );

        public bool IsValid
        {
            get
            {
                return (bool)GetValue(IsValidProperty);
            }
            set
            {
                SetValue(IsValidProperty, value);
            }
        }

        private static void IsValidPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledEditor)bindable;
            // A null new value counts as valid.
            control.IsValid = (bool)(newValue ?? true);

            if (!control.IsValid)
            {
                // Fades the frame background from white to the error tint over 250 ms by setting
                // BackgroundColor on each step.
                control.EntryFrame.ColorTo(Color.White, Color.FromRgb(244, 206, 202), c => control.EntryFrame.BackgroundColor = c, length: 250);

                Action<double> callback = input => control.EntryErrorMessageControl.HeightRequest = input;
                // Grows from the current rendered Height to _errorHeight, for example 0 to 30, in
                // 15 ms frames over 250 ms. Starting at the current height lets a reversal partway
                // through continue without a jump. Both branches use the handle "show", so
                // starting one replaces a running one on the same view.
                control.EntryErrorMessageControl.Animate("show", callback, control.EntryErrorMessageControl.Height, control._errorHeight, 15, 250, Easing.SinIn);
                // This fade lasts 500 ms, twice the height animation, so the text is still
                // becoming visible after the area reaches full height.
                control.EntryErrorMessageControl.FadeTo(1, 500);
            }
            else
            {
                control.EntryFrame.ColorTo(Color.FromRgb(244, 206, 202), Color.White, c => control.EntryFrame.BackgroundColor = c, length: 250);

                Action<double> callback = input => control.EntryErrorMessageControl.HeightRequest = input;
                // Collapses to 0 with SinOut easing, while the 100 ms fade-out hides the text well
                // before the 250 ms collapse ends.
                control.EntryErrorMessageControl.Animate("show", callback, control.EntryErrorMessageControl.Height, 0, 15, 250, Easing.SinOut);
                control.EntryErrorMessageControl.FadeTo(0, 100);
            }
        }

        #endregion

        #region ErrorMessage BindableProperty

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(
                propertyName: "ErrorMessage",
                returnType: typeof(string),
                declaringType: typeof(LabeledEditor),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: ErrorMessagePropertyChanged
            );

        public string ErrorMessage
        {
            get
            {
                return GetValue(ErrorMessageProperty)?.ToString() ?? string.Empty;
            }
            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }

        private static void ErrorMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = (LabeledEditor)bindable;
            uc.ErrorMessage = newValue?.ToString() ?? string.Empty;
        }

        #endregion

        #region Required BindableProperty

        /// <summary>
        /// Defaults to false; RequiredControl gets this instance as its binding context in the
        /// constructor.
        /// </summary>
        public static readonly BindableProperty RequiredProperty =
            BindableProperty.Create(
                propertyName: "Required",
                returnType: typeof(bool),
                declaringType: typeof(LabeledEditor),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: RequiredPropertyChanged
            );

        public bool Required
        {
            get
            {
                return (bool)GetValue(RequiredProperty);
            }
            set
            {
                SetValue(RequiredProperty, value);
            }
        }

        private static void RequiredPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (LabeledEditor)bindable;
            if (oldValue != newValue)
            {
                control.Required = (bool)newValue;
            }
        }

        #endregion

        public LabeledEditor()
        {
            InitializeComponent();

            // bind to itself
            EntryLabelControl.BindingContext = this;
            // Without these assignments the children's XAML bindings would resolve against the
            // inherited context, such as a page's view model, instead of this control's bindable
            // properties.
            EntryTextControl.BindingContext = this;
            BorderControl.BindingContext = this;
            EntryFrame.BindingContext = this;
            RequiredControl.BindingContext = this;

            // A fixed height request, so an error message taller than 30 units is limited by it.
            _errorHeight = 30;
        }
    }
}
