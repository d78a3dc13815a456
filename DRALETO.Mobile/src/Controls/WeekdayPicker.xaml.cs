/*
 * Defines a reusable picker with seven on/off day toggles plus a label, an error message and a
 * validity flag, all exposed as bindable properties so a page can bind to them. Each day has a
 * bool property and a command that flips it, so activating a day's control writes the new state
 * back through its two-way binding. Setting IsValid to false plays three animations: it tints the
 * frame, expands the error message to a fixed height and fades it in. Setting it back to true
 * reverses them. The constructor sets the named XAML children's binding context to the picker
 * itself, so their bindings resolve against these properties rather than against the page's view
 * model.
 */
using System;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DRALETO.Mobile.Controls.Animations;

namespace DRALETO.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekdayPicker : ContentView
    {
        #region "Attributes"
        /// <summary>
        /// Target height, in device-independent units, that the error message grows to when IsValid
        /// turns false; the constructor sets it to 30, and the true branch always collapses it back
        /// to 0.
        /// </summary>
        double _errorHeight;
        #endregion
        #region "Bindable Properties"
        /// <summary>
        /// Caption text, defaulting to an empty string. It binds two-way, so a value changed inside
        /// the control also reaches the bound source.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(
                propertyName: nameof(Label),
                returnType: typeof(string),
                declaringType: typeof(WeekdayPicker),
                defaultValue: "",
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: LabelPropertyChanged);

        public string Label
        {
            // Calls ToString on the stored value, so a stored null would throw here; the changed
            // handler below replaces null with an empty string to keep a string stored.
            get { return GetValue(LabelProperty).ToString(); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Runs after every change of Label. A null new value is written back as an empty string,
        /// which fires this handler once more with "" and then settles, since an equal value raises
        /// no further change.
        /// </summary>
        static void LabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.Label = newValue?.ToString() ?? string.Empty;
        }


        /// <summary>
        /// Validity flag, defaulting to true so the error message starts hidden and the frame
        /// starts with its normal colour. Every change to it starts the animations in the handler
        /// below.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(
                propertyName: nameof(IsValid),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: IsValidPropertyChanged);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        /// <summary>
        /// Drives the error presentation. False tints the frame and opens and fades in the error
        /// message; true reverses each step. The animations run at the same time rather than one
        /// after another, because none of the calls is awaited.
        /// </summary>
        static void IsValidPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            // A null value counts as valid, so clearing the binding hides the error rather than
            // showing it.
            control.IsValid = newValue == null ? true : (bool)newValue;
            if (control.IsValid == false)
            {
                // Animates the frame background from white to the RGB(244, 206, 202) error tint
                // over 250 ms. The lambda applies each intermediate colour as the animation runs.
                control.EntryFrame
                       .ColorTo(Color.White,
                                Color.FromRgb(244, 206, 202),
                                color => control.EntryFrame.BackgroundColor = color, 250u);
                // Setting HeightRequest on each tick is what makes the error message grow; its
                // rendered Height follows on the next layout pass.
                Action<double> height = (double input) => control.EntryErrorMessageControl.HeightRequest = input;
                // Starts from the current rendered Height, not from 0, so a toggle during a
                // running collapse continues from where it is. For example, it goes from 0 up to
                // 30 over 250 ms with a tick every 15 ms, which is about 17 steps. Both branches
                // use the handle name "show", so starting one aborts a still-running animation of
                // the other.
                control.EntryErrorMessageControl.Animate("show",
                                                    height,
                                                    control.EntryErrorMessageControl.Height,
                                                    control._errorHeight,
                                                    rate: 15,
                                                    length: 250,
                                                    easing: Easing.SinIn);
                // The fade-in takes 500 ms, twice as long as the height change, so the text is
                // still becoming opaque after the space has fully opened.
                control.EntryErrorMessageControl.FadeTo(1, 500);
            }
            else
            {
                // Reverse colour change, from the error tint back to white over the same 250 ms.
                control.EntryFrame
                       .ColorTo(Color.FromRgb(244, 206, 202),
                                Color.White,
                                color => control.EntryFrame.BackgroundColor = color, 250u);
                Action<double> height = (double input) => control.EntryErrorMessageControl.HeightRequest = input;
                // Collapses the error message from its current height down to 0. It uses SinOut
                // here where the show branch uses SinIn.
                control.EntryErrorMessageControl.Animate("show",
                                                    height,
                                                    control.EntryErrorMessageControl.Height,
                                                    0,
                                                    rate: 15,
                                                    length: 250,
                                                    easing: Easing.SinOut);
                // Hides the text in 100 ms, well before the 250 ms collapse ends, so the message
                // is no longer visible while its space shrinks.
                control.EntryErrorMessageControl.FadeTo(0, 100);
            }
        }


        /// <summary>
        /// Text of the error message. It has the same empty-string default and two-way binding as
        /// Label.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(
                propertyName: nameof(ErrorMessage),
                returnType: typeof(string),
                declaringType: typeof(WeekdayPicker),
                defaultValue: "",
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: ErrorMessagePropertyChanged);

        public string ErrorMessage
        {
            // Calls ToString on the stored value, like Label, so it relies on the handler below
            // never leaving null stored.
            get { return GetValue(ErrorMessageProperty).ToString(); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        static void ErrorMessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            // Null becomes an empty string, just as it does for Label.
            control.ErrorMessage = newValue?.ToString() ?? string.Empty;
        }


        /// <summary>
        /// Height of each day bubble, 28 by default. This and the other layout values below bind
        /// one-way, from the source into the control only.
        /// </summary>
        public static readonly BindableProperty BubbleHeightProperty =
            BindableProperty.Create(
                propertyName: nameof(BubbleHeight),
                returnType: typeof(double),
                declaringType: typeof(WeekdayPicker),
                defaultValue: 28d,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: BubbleHeightPropertyChanged);

        public double BubbleHeight
        {
            get { return (double)GetValue(BubbleHeightProperty); }
            set { SetValue(BubbleHeightProperty, value); }
        }

        static void BubbleHeightPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            // Unboxes the new value as a double and writes it back. An equal value raises no
            // further change, so the handler does not loop.
            control.BubbleHeight = (double)newValue;
        }


        /// <summary>
        /// Width of each day bubble. Its 28 default matches the default height.
        /// </summary>
        public static readonly BindableProperty BubbleWidthProperty =
            BindableProperty.Create(
                propertyName: nameof(BubbleWidth),
                returnType: typeof(double),
                declaringType: typeof(WeekdayPicker),
                defaultValue: 28d,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: BubbleWidthPropertyChanged);

        public double BubbleWidth
        {
            get { return (double)GetValue(BubbleWidthProperty); }
            set { SetValue(BubbleWidthProperty, value); }
        }

        static void BubbleWidthPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.BubbleWidth = (double)newValue;
        }


        /// <summary>
        /// Radius used for the bubbles. Its default of 14 is half the default width and height of
        /// 28.
        /// </summary>
        public static readonly BindableProperty BubbleRadiusProperty =
            BindableProperty.Create(
                propertyName: nameof(BubbleRadius),
                returnType: typeof(double),
                declaringType: typeof(WeekdayPicker),
                defaultValue: 14d,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: BubbleRadiusPropertyChanged);

        public double BubbleRadius
        {
            get { return (double)GetValue(BubbleRadiusProperty); }
            set { SetValue(BubbleRadiusProperty, value); }
        }

        static void BubbleRadiusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.BubbleRadius = (double)newValue;
        }


        /// <summary>
        /// Gap between neighbouring bubbles, 5 by default.
        /// </summary>
        public static readonly BindableProperty BubbleSpacingProperty =
            BindableProperty.Create(
                propertyName: nameof(BubbleSpacing),
                returnType: typeof(double),
                declaringType: typeof(WeekdayPicker),
                defaultValue: 5d,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: BubbleSpacingPropertyChanged);

        public double BubbleSpacing
        {
            get { return (double)GetValue(BubbleSpacingProperty); }
            set { SetValue(BubbleSpacingProperty, value); }
        }

        static void BubbleSpacingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.BubbleSpacing = (double)newValue;
        }


        /// <summary>
        /// Text size inside the bubbles, 15 by default.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(
                propertyName: nameof(FontSize),
                returnType: typeof(double),
                declaringType: typeof(WeekdayPicker),
                defaultValue: 15d,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: FontSizePropertyChanged);

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        static void FontSizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.FontSize = (double)newValue;
        }


        /// <summary>
        /// Selection state for Sunday, false by default. The two-way mode lets a toggle made inside
        /// the control update the bound source.
        /// </summary>
        public static readonly BindableProperty SundayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(SundayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: SundayCheckedPropertyChanged);

        public bool SundayChecked
        {
            get { return (bool)GetValue(SundayCheckedProperty); }
            set { SetValue(SundayCheckedProperty, value); }
        }

        static void SundayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.SundayChecked = (bool)newValue;
        }

        /// <summary>
        /// The getter builds a new DelegateCommand on every read, so each binding that reads it
        /// gets its own instance. The command has no can-execute check, so it can always run.
        /// </summary>
        public DelegateCommand SundayCommand => new DelegateCommand(SundayClicked);

        void SundayClicked()
        {
            // Flips the current state. Each activation alternates between true and false, and the
            // changed handler and any two-way binding see the new value.
            this.SundayChecked = !this.SundayChecked;
        }


        /// <summary>
        /// Monday follows the same pattern as Sunday: a two-way bool with a false default, a
        /// write-back handler, and a command that toggles it.
        /// </summary>
        public static readonly BindableProperty MondayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(MondayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: MondayCheckedPropertyChanged);

        public bool MondayChecked
        {
            get { return (bool)GetValue(MondayCheckedProperty); }
            set { SetValue(MondayCheckedProperty, value); }
        }

        static void MondayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.MondayChecked = (bool)newValue;
        }

        /// <summary>
        /// A new command is built on each read, the same as for SundayCommand.
        /// </summary>
        public DelegateCommand MondayCommand => new DelegateCommand(MondayClicked);

        void MondayClicked()
        {
            this.MondayChecked = !this.MondayChecked;
        }


        /// <summary>
        /// Tuesday uses the same property, handler and toggle-command pattern.
        /// </summary>
        public static readonly BindableProperty TuesdayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(TuesdayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: TuesdayCheckedPropertyChanged);

        public bool TuesdayChecked
        {
            get { return (bool)GetValue(TuesdayCheckedProperty); }
            set { SetValue(TuesdayCheckedProperty, value); }
        }

        static void TuesdayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.TuesdayChecked = (bool)newValue;
        }

        public DelegateCommand TuesdayCommand => new DelegateCommand(TuesdayClicked);

        void TuesdayClicked()
        {
            this.TuesdayChecked = !this.TuesdayChecked;
        }


        /// <summary>
        /// Wednesday uses the same property, handler and toggle-command pattern.
        /// </summary>
        public static readonly BindableProperty WednesdayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(WednesdayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: WednesdayCheckedPropertyChanged);

        public bool WednesdayChecked
        {
            get { return (bool)GetValue(WednesdayCheckedProperty); }
            set { SetValue(WednesdayCheckedProperty, value); }
        }

        static void WednesdayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.WednesdayChecked = (bool)newValue;
        }

        public DelegateCommand WednesdayCommand => new DelegateCommand(WednesdayClicked);

        void WednesdayClicked()
        {
            this.WednesdayChecked = !this.WednesdayChecked;
        }


        /// <summary>
        /// Thursday uses the same property, handler and toggle-command pattern.
        /// </summary>
        public static readonly BindableProperty ThursdayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(ThursdayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: ThursdayCheckedPropertyChanged);

        public bool ThursdayChecked
        {
            get { return (bool)GetValue(ThursdayCheckedProperty); }
            set { SetValue(ThursdayCheckedProperty, value); }
        }

        static void ThursdayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.ThursdayChecked = (bool)newValue;
        }

        public DelegateCommand ThursdayCommand => new DelegateCommand(ThursdayClicked);

        void ThursdayClicked()
        {
            this.ThursdayChecked = !this.ThursdayChecked;
        }


        /// <summary>
        /// Friday uses the same property, handler and toggle-command pattern.
        /// </summary>
        public static readonly BindableProperty FridayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(FridayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: FridayCheckedPropertyChanged);

        public bool FridayChecked
        {
            get { return (bool)GetValue(FridayCheckedProperty); }
            set { SetValue(FridayCheckedProperty, value); }
        }

        static void FridayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.FridayChecked = (bool)newValue;
        }

        public DelegateCommand FridayCommand => new DelegateCommand(FridayClicked);

        void FridayClicked()
        {
            this.FridayChecked = !this.FridayChecked;
        }


        /// <summary>
        /// Saturday, the last of the seven days, uses the same property, handler and toggle-command
        /// pattern.
        /// </summary>
        public static readonly BindableProperty SaturdayCheckedProperty =
            BindableProperty.Create(
                propertyName: nameof(SaturdayChecked),
                returnType: typeof(bool),
                declaringType: typeof(WeekdayPicker),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: SaturdayCheckedPropertyChanged);

        public bool SaturdayChecked
        {
            get { return (bool)GetValue(SaturdayCheckedProperty); }
            set { SetValue(SaturdayCheckedProperty, value); }
        }

        static void SaturdayCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekdayPicker)bindable;
            control.SaturdayChecked = (bool)newValue;
        }

        public DelegateCommand SaturdayCommand => new DelegateCommand(SaturdayClicked);

        void SaturdayClicked()
        {
            // Flipping here sends the new state through the two-way binding, the same as for the
            // other six days.
            this.SaturdayChecked = !this.SaturdayChecked;
        }


        #endregion
        #region "Constructor"
        public WeekdayPicker()
        {
            // This call must come first, because the named elements used below are only assigned
            // while the XAML loads.
            InitializeComponent();
            //Define o contexto dos controles
            this.SundayControl.BindingContext = this;
            // Each day control gets the picker as its binding context, so its bindings to
            // properties such as MondayChecked and MondayCommand resolve here.
            this.MondayControl.BindingContext = this;
            this.TuesdayControl.BindingContext = this;
            this.WednesdayControl.BindingContext = this;
            this.ThursdayControl.BindingContext = this;
            this.FridayControl.BindingContext = this;
            this.SaturdayControl.BindingContext = this;
            // The frame, caption and error message are bound to the picker as well, so they can
            // read Label, ErrorMessage and the bubble and font settings.
            this.EntryFrame.BindingContext = this;
            this.LabelControl.BindingContext = this;
            this.EntryErrorMessageControl.BindingContext = this;
            // Sets the expanded error height before any IsValid change can happen after
            // construction. Until this line runs, the field is 0, and an expand would grow to
            // nothing.
            this._errorHeight = 30;
        }
        #endregion

    }
}
