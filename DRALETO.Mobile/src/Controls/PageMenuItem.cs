/*
 * Builds a tappable menu card in code: a coloured circle with a white icon on top, and a title and
 * description stacked beside it, all in a padded Frame inside a ContentButton. The four bindable
 * properties are the card's only inputs, the inner views read them through bindings, and a tap
 * runs whatever Command holds.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A menu card with an icon in a red circle, a title and a description; a tap runs Command.
    /// </summary>
    public class PageMenuItem : ContentView
    {
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(PageMenuItem), string.Empty);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(PageMenuItem), string.Empty);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(PageMenuItem), string.Empty);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PageMenuItem));

        public PageMenuItem()
        {
            // Corner radius is half of the 40 by 40 size, so the box draws as a full circle.
            var circle = new BoxView { WidthRequest = 40, HeightRequest = 40, CornerRadius = 20, VerticalOptions = LayoutOptions.Center };
            // Taken from the PrimaryRed resource by key, and updated if that resource changes.
            circle.SetDynamicResource(BoxView.ColorProperty, "PrimaryRed");
            var icon = new IconView { Foreground = Color.White, WidthRequest = 15, HeightRequest = 15, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(IconView.SourceProperty, nameof(Icon));
            var title = new Label();
            title.SetBinding(Label.TextProperty, nameof(Title));
            title.SetDynamicResource(StyleProperty, "SubtitleText");
            var description = new Label();
            description.SetBinding(Label.TextProperty, nameof(Description));
            description.SetDynamicResource(StyleProperty, "CaptionText");
            // The first column shrinks to the circle's width; the second, a default star column,
            // takes the rest for the text.
            var grid = new Grid { ColumnSpacing = 15, ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() } };
            // Circle and icon share one grid cell, so the centred 15 by 15 icon sits in the middle
            // of the circle.
            grid.Children.Add(new Grid { Children = { circle, icon } }, 0, 0);
            grid.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { title, description } }, 1, 0);
            // Setting the button's BindingContext to this card makes every inner binding,
            // including those on the icon and labels, read this card's own properties rather than
            // the context the card inherits from its page.
            var button = new ContentButton { BindingContext = this, Content = new Frame { Padding = 15, Content = grid } };
            button.SetBinding(ContentButton.CommandProperty, nameof(Command));
            Content = button;
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
