using System.Collections.ObjectModel;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// Kick times breakdown
    /// </summary>
    public partial class MovementBreakdownView
    {
        /// <summary>
        /// Bindings to Times default to two-way, so assigning a new collection here also updates
        /// the bound source.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty TimesProperty = Xamarin.Forms.BindableProperty.Create(nameof(Times), typeof(ObservableCollection<string>), typeof(MovementBreakdownView), null, Xamarin.Forms.BindingMode.TwoWay, null, TimesPropertyChanged);

        /// <summary>
        /// Gets or sets the times displayed of a movement session
        /// </summary>
        public ObservableCollection<string> Times
        {
            get => (ObservableCollection<string>)GetValue(TimesProperty);
            set => SetValue(TimesProperty, value);
        }

        /// <summary>
        /// Triggered when times has changed
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void TimesPropertyChanged(Xamarin.Forms.BindableObject bindable, object oldValue, object newValue)
        {
            MovementBreakdownView view = (MovementBreakdownView)bindable;
            if (oldValue != newValue)
            {
                view.Times = (ObservableCollection<string>)newValue;
            }
        }

        /// <summary>
        /// Instantiates a new <see cref="MovementBreakdownView"/> instance
        /// </summary>
        public MovementBreakdownView()
        {
            InitializeComponent();
            // Each kick view binds its Time to Times[n] for kick n+1, so its context must be this
            // control rather than the inherited page context. Kick1 to Kick5 fill the left column
            // and Kick6 to Kick10 the right.
            Kick1.BindingContext = this;
            Kick2.BindingContext = this;
            Kick3.BindingContext = this;
            Kick4.BindingContext = this;
            Kick5.BindingContext = this;
            Kick6.BindingContext = this;
            Kick7.BindingContext = this;
            Kick8.BindingContext = this;
            Kick9.BindingContext = this;
            Kick10.BindingContext = this;
        }
    }
}
