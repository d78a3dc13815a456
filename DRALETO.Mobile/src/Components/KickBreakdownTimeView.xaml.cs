/*
 * A reusable view showing one kick's image and time, exposed as bindable properties so page XAML
 * can set them. Setting KickNumber derives the image file name, and the constructor points the
 * inner label and image at the view itself so their bindings read these properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KickBreakdownTimeView : ContentView
    {

        /// <summary>
        /// Holds the image file name shown by KickImage; defaults to an empty string.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(KickBreakdownTimeView), string.Empty,
            propertyChanged: ImageSourcePropertyChanged);
        public string ImageSource
        {
            get => GetValue(ImageSourceProperty).ToString();
            set => SetValue(ImageSourceProperty, value);
        }

        private static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (KickBreakdownTimeView)bindable;
            if (oldValue != newValue)
            {
                // A null new value is stored as an empty string.
                view.ImageSource = newValue?.ToString() ?? string.Empty;                
            }
        }

        /// <summary>
        /// Holds the display text for TimeLabel; defaults to an empty string.
        /// </summary>
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(string), typeof(KickBreakdownTimeView), string.Empty,
            propertyChanged: TimePropertyChanged);
        public string Time
        {
            get => GetValue(TimeProperty).ToString();
            set => SetValue(TimeProperty, value);
        }

        private static void TimePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (KickBreakdownTimeView)bindable;
            if (oldValue != newValue)
            {
                view.Time = newValue?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Starts at 0, which would map to "kick_0.png" only once a change is raised.
        /// </summary>
        public static readonly BindableProperty KickNumberProperty = BindableProperty.Create(nameof(KickNumber), typeof(int), typeof(KickBreakdownTimeView), 0
            , propertyChanged: KickNumberPropertyChanged);
        public int KickNumber
        {
            get => (int)GetValue(KickNumberProperty);
            set => SetValue(KickNumberProperty, value);
        }

        private static void KickNumberPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (KickBreakdownTimeView)bindable;
            if (oldValue != newValue)
            {
                view.KickNumber = (int)newValue;
                // Builds the file name from the number, so KickNumber 3 gives "kick_3.png"; this
                // is the only place ImageSource is derived.
                view.ImageSource = $"kick_{view.KickNumber}.png";
            }
        }

        public KickBreakdownTimeView()
        {
            InitializeComponent();
            // Without these, the XAML bindings would resolve against the page's context instead of
            // this view's properties.
            TimeLabel.BindingContext = this;
            KickImage.BindingContext = this;
        }
    }
}
