/*
 * Assembles a tappable card: a ContentButton wraps a Frame holding a three-column grid, with the
 * bubble on the left, title and caption in the middle and the extra slot on the right. The
 * children are not bound to the control. Instead, each bindable property's propertyChanged handler
 * pushes the new value straight into its private child view. Each template property builds its
 * content once, at the moment it is set. IsFirstElement and IsLastElement both recompute the card
 * margin through SetSpacing.
 */
using System.Windows.Input;
using DRALETO.Mobile.Controls;
using Xamarin.Forms;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// A list row card: a red bubble (IconSource or the action template), title and caption, and a
    /// slot on the right; a tap runs TappedCommand. The first and last rows get extra outer space.
    /// Content made from the templates keeps the row's BindingContext.
    /// </summary>
    public class ListViewItemControl : ContentView
    {
        /// <summary>
        /// propertyChanged runs only when the value actually changes, so assigning the default
        /// empty string never reaches _title.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ListViewItemControl), string.Empty,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._title.Text = (string)n);

        public static readonly BindableProperty CaptionTextProperty =
            BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(ListViewItemControl), string.Empty,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._caption.Text = (string)n);

        /// <summary>
        /// ShowCaption defaults to true, so _caption stays visible until ShowCaption is set false.
        /// </summary>
        public static readonly BindableProperty ShowCaptionProperty =
            BindableProperty.Create(nameof(ShowCaption), typeof(bool), typeof(ListViewItemControl), true,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._caption.IsVisible = (bool)n);

        /// <summary>
        /// The command goes to the ContentButton that wraps the whole card, so a tap anywhere on
        /// the card runs it; setting null clears it.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ListViewItemControl),
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._button.Command = (ICommand)n);

        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(ListViewItemControl), string.Empty,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._icon.Source = (string)n);

        /// <summary>
        /// Either edge flag recomputes both vertical margins from scratch, so the order in which
        /// the two flags are set does not matter.
        /// </summary>
        public static readonly BindableProperty IsFirstElementProperty =
            BindableProperty.Create(nameof(IsFirstElement), typeof(bool), typeof(ListViewItemControl), false,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b).SetSpacing());

        public static readonly BindableProperty IsLastElementProperty =
            BindableProperty.Create(nameof(IsLastElement), typeof(bool), typeof(ListViewItemControl), false,
                propertyChanged: (b, o, n) => ((ListViewItemControl)b).SetSpacing());

        /// <summary>
        /// CreateContent runs once for each new template, placing the created view in the bubble
        /// above the icon. Setting the template to null passes null through the null-conditional
        /// and empties the slot.
        /// </summary>
        public static readonly BindableProperty ActionContentDataTemplateProperty =
            BindableProperty.Create(nameof(ActionContentDataTemplate), typeof(DataTemplate), typeof(ListViewItemControl),
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._action.Content = (View)((DataTemplate)n)?.CreateContent());

        public static readonly BindableProperty ExtraContentDataTemplateProperty =
            BindableProperty.Create(nameof(ExtraContentDataTemplate), typeof(DataTemplate), typeof(ListViewItemControl),
                propertyChanged: (b, o, n) => ((ListViewItemControl)b)._extra.Content = (View)((DataTemplate)n)?.CreateContent());

        private readonly ContentButton _button = new ContentButton();
        /// <summary>
        /// The starting margin equals what SetSpacing produces when neither edge flag is set: 15
        /// horizontally and 7.5 at top and bottom.
        /// </summary>
        private readonly Frame _card = new Frame { Padding = 15, Margin = new Thickness(15, 7.5) };
        /// <summary>
        /// The icon is white so it shows against the PrimaryRed circle drawn behind it.
        /// </summary>
        private readonly IconView _icon = new IconView { Foreground = Color.White, WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        private readonly ContentView _action = new ContentView();
        private readonly ContentView _extra = new ContentView { VerticalOptions = LayoutOptions.Center };
        private readonly Label _title = new Label();
        private readonly Label _caption = new Label();

        public ListViewItemControl()
        {
            // A corner radius of 30 is half of the 60-unit bubble, so the box draws as a circle.
            var circle = new BoxView { CornerRadius = 30 };
            circle.SetDynamicResource(BoxView.ColorProperty, "PrimaryRed");
            _title.SetDynamicResource(StyleProperty, "SubtitleText");
            _caption.SetDynamicResource(StyleProperty, "CaptionText");
            // The outer columns size to their content and the middle one takes whatever width the
            // bubble and the extra slot leave.
            var grid = new Grid
            {
                ColumnSpacing = 10,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            // Circle, icon and action share one cell and are layered in child order, so _action
            // draws over the icon and the circle sits beneath both.
            grid.Children.Add(new Grid { WidthRequest = 60, HeightRequest = 60, Children = { circle, _icon, _action } }, 0, 0);
            grid.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { _title, _caption } }, 1, 0);
            grid.Children.Add(_extra, 2, 0);
            _card.Content = grid;
            _button.Content = _card;
            Content = _button;
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string CaptionText
        {
            get => (string)GetValue(CaptionTextProperty);
            set => SetValue(CaptionTextProperty, value);
        }

        public bool ShowCaption
        {
            get => (bool)GetValue(ShowCaptionProperty);
            set => SetValue(ShowCaptionProperty, value);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        public string IconSource
        {
            get => (string)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public bool IsFirstElement
        {
            get => (bool)GetValue(IsFirstElementProperty);
            set => SetValue(IsFirstElementProperty, value);
        }

        public bool IsLastElement
        {
            get => (bool)GetValue(IsLastElementProperty);
            set => SetValue(IsLastElementProperty, value);
        }

        public DataTemplate ActionContentDataTemplate
        {
            get => (DataTemplate)GetValue(ActionContentDataTemplateProperty);
            set => SetValue(ActionContentDataTemplateProperty, value);
        }

        public DataTemplate ExtraContentDataTemplate
        {
            get => (DataTemplate)GetValue(ExtraContentDataTemplateProperty);
            set => SetValue(ExtraContentDataTemplateProperty, value);
        }

        private void SetSpacing()
        {
            // A first row gets 15 on top and 7.5 below. Adjacent rows each contribute 7.5, giving
            // 15 between cards, which matches the 15 at the outer edges of the list.
            _card.Margin = new Thickness(15, IsFirstElement ? 15 : 7.5, 15, IsLastElement ? 15 : 7.5);
        }
    }
}
