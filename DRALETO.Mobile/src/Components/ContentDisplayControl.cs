/*
 * Builds a card in code. A header row holds a 60-unit circular bubble, a title and an optional
 * secondary slot, and below it sit the description, a tappable phone line and a free content area.
 * Each bindable property's change callback writes straight into one child view, so the only other
 * state is the expanded flag. The description and phone lines hide when their text is empty, and
 * the description also stays hidden while Expanded is false.
 */
using System.Windows.Input;
using DRALETO.Mobile.Controls;
using Xamarin.Forms;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// A card with an action bubble, title, justified description, an optional phone line and a
    /// slot for more content. Content made from the templates keeps the inherited BindingContext.
    /// </summary>
    public class ContentDisplayControl : ContentView
    {
        /// <summary>
        /// The new title is copied straight into the label; the empty default never reaches it,
        /// because change callbacks do not run for a default value.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ContentDisplayControl), string.Empty,
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._title.Text = (string)n);

        /// <summary>
        /// Goes through ShowDescription rather than setting the label directly, so the Expanded
        /// flag is honoured for every new text.
        /// </summary>
        public static readonly BindableProperty DescriptionTextProperty =
            BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(ContentDisplayControl), string.Empty,
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b).ShowDescription());

        /// <summary>
        /// Shows the default icon in the action bubble.
        /// </summary>
        public static readonly BindableProperty ShowActionContentProperty =
            BindableProperty.Create(nameof(ShowActionContent), typeof(bool), typeof(ContentDisplayControl), true,
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._defaultAction.IsVisible = (bool)n);

        /// <summary>
        /// Shows the red circle behind the action content.
        /// </summary>
        public static readonly BindableProperty ShowActionContentBackgroundProperty =
            BindableProperty.Create(nameof(ShowActionContentBackground), typeof(bool), typeof(ContentDisplayControl), true,
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._actionBackground.IsVisible = (bool)n);

        /// <summary>
        /// Each assignment builds fresh content from the template and replaces the previous view,
        /// and assigning null empties the slot. The template's root must be a View, or the cast
        /// throws.
        /// </summary>
        public static readonly BindableProperty ActionContentDataTemplateProperty =
            BindableProperty.Create(nameof(ActionContentDataTemplate), typeof(DataTemplate), typeof(ContentDisplayControl),
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._action.Content = (View)((DataTemplate)n)?.CreateContent());

        /// <summary>
        /// Follows the same build-on-assign rule as the main action slot; the content sits at the
        /// top of the header's right-hand column.
        /// </summary>
        public static readonly BindableProperty SecondaryActionContentDataTemplateProperty =
            BindableProperty.Create(nameof(SecondaryActionContentDataTemplate), typeof(DataTemplate), typeof(ContentDisplayControl),
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._secondaryAction.Content = (View)((DataTemplate)n)?.CreateContent());

        /// <summary>
        /// Follows the same rule again; the created view goes below the phone line, at the end of
        /// the card.
        /// </summary>
        public static readonly BindableProperty DescriptionContentDataTemplateProperty =
            BindableProperty.Create(nameof(DescriptionContentDataTemplate), typeof(DataTemplate), typeof(ContentDisplayControl),
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b)._descriptionContent.Content = (View)((DataTemplate)n)?.CreateContent());

        /// <summary>
        /// A null or empty number hides the phone line, and any other text shows it.
        /// </summary>
        public static readonly BindableProperty PhoneNumberProperty =
            BindableProperty.Create(nameof(PhoneNumber), typeof(string), typeof(ContentDisplayControl), string.Empty,
                propertyChanged: (b, o, n) => ((ContentDisplayControl)b).ShowPhoneNumber((string)n));

        /// <summary>
        /// Runs when the phone number is tapped.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ContentDisplayControl));

        /// <summary>
        /// Inside the 60 by 60 bubble grid, a radius of 30, half the side, turns the box into a
        /// circle.
        /// </summary>
        private readonly BoxView _actionBackground = new BoxView { CornerRadius = 30 };
        private readonly IconView _defaultAction = new IconView { Source = "kick.png", Foreground = Color.White, WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        private readonly ContentView _action = new ContentView();
        private readonly ContentView _secondaryAction = new ContentView { VerticalOptions = LayoutOptions.Start };
        private readonly Label _title = new Label { VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// Starts hidden and is shown only by ShowDescription, once a non-empty description
        /// arrives.
        /// </summary>
        private readonly ExtendedLabel _description = new ExtendedLabel { IsJustified = true, IsVisible = false };
        private readonly Label _phoneNumber = new Label { IsVisible = false, TextDecorations = TextDecorations.Underline };
        private readonly ContentView _descriptionContent = new ContentView();
        /// <summary>
        /// True by default, so a plain card shows its description as soon as it has text.
        /// </summary>
        private bool _expanded = true;

        public ContentDisplayControl()
        {
            // Dynamic resources are looked up in the resource dictionaries, and the views update
            // if those entries are replaced.
            _actionBackground.SetDynamicResource(BoxView.ColorProperty, "PrimaryRed");
            _title.SetDynamicResource(StyleProperty, "TitleText");
            _description.SetDynamicResource(StyleProperty, "BodyText");
            // The tap runs TappedCommand with a null parameter and does not consult CanExecute;
            // with no command bound, the tap does nothing.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => TappedCommand?.Execute(null);
            _phoneNumber.GestureRecognizers.Add(tap);

            // The columns are auto, star and auto: the bubble and the secondary slot take only the
            // width they need, and the title fills what is left.
            var header = new Grid
            {
                ColumnSpacing = 15,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            // Children order sets drawing order: the background comes first, then the default
            // icon, then the template content on top.
            header.Children.Add(new Grid { WidthRequest = 60, HeightRequest = 60, VerticalOptions = LayoutOptions.Start, Children = { _actionBackground, _defaultAction, _action } }, 0, 0);
            header.Children.Add(_title, 1, 0);
            header.Children.Add(_secondaryAction, 2, 0);
            // The card body runs top to bottom as header, description, phone line and extra
            // content, 10 units apart inside 15 units of padding.
            Content = new Frame { Padding = 15, Content = new StackLayout { Spacing = 10, Children = { header, _description, _phoneNumber, _descriptionContent } } };
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string DescriptionText
        {
            get => (string)GetValue(DescriptionTextProperty);
            set => SetValue(DescriptionTextProperty, value);
        }

        public bool ShowActionContent
        {
            get => (bool)GetValue(ShowActionContentProperty);
            set => SetValue(ShowActionContentProperty, value);
        }

        public bool ShowActionContentBackground
        {
            get => (bool)GetValue(ShowActionContentBackgroundProperty);
            set => SetValue(ShowActionContentBackgroundProperty, value);
        }

        public DataTemplate ActionContentDataTemplate
        {
            get => (DataTemplate)GetValue(ActionContentDataTemplateProperty);
            set => SetValue(ActionContentDataTemplateProperty, value);
        }

        public DataTemplate SecondaryActionContentDataTemplate
        {
            get => (DataTemplate)GetValue(SecondaryActionContentDataTemplateProperty);
            set => SetValue(SecondaryActionContentDataTemplateProperty, value);
        }

        public DataTemplate DescriptionContentDataTemplate
        {
            get => (DataTemplate)GetValue(DescriptionContentDataTemplateProperty);
            set => SetValue(DescriptionContentDataTemplateProperty, value);
        }

        public string PhoneNumber
        {
            get => (string)GetValue(PhoneNumberProperty);
            set => SetValue(PhoneNumberProperty, value);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Whether the description is shown; always true here, toggled by a tap in
        /// ExpandingContentDisplayControl.
        /// </summary>
        protected bool Expanded
        {
            get => _expanded;
            // Re-applying visibility on every set makes a toggle take effect at once.
            set
            {
                _expanded = value;
                ShowDescription();
            }
        }

        /// <summary>
        /// Copies the text even while hidden, so expanding later shows the latest description
        /// without another property change. For example, with Expanded true, DescriptionText "Hi"
        /// is shown, while an empty or null text stays hidden.
        /// </summary>
        private void ShowDescription()
        {
            _description.Text = DescriptionText;
            _description.IsVisible = Expanded && !string.IsNullOrEmpty(DescriptionText);
        }

        private void ShowPhoneNumber(string phoneNumber)
        {
            _phoneNumber.Text = phoneNumber;
            _phoneNumber.IsVisible = !string.IsNullOrEmpty(phoneNumber);
        }
    }
}
