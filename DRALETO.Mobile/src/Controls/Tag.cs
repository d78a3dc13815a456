/*
 * Selectable pill whose look follows IsSelected: selected shows a red fill with white text,
 * unselected a white fill with red text, both inside a red border. Tapping runs SelectedCommand;
 * the tag never flips IsSelected itself, so whoever owns the command must set it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A pill showing TagTitle, filled red while selected; a tap runs SelectedCommand.
    /// </summary>
    public class Tag : ContentView
    {
        public static readonly BindableProperty TagTitleProperty =
            BindableProperty.Create(nameof(TagTitle), typeof(string), typeof(Tag), string.Empty);

        /// <summary>
        /// Repaints through ShowSelection whenever IsSelected takes a new value.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(Tag), false,
                propertyChanged: (b, o, n) => ((Tag)b).ShowSelection());

        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(Tag));

        private readonly Frame _pill = new Frame { CornerRadius = 15, Padding = new Thickness(15, 5), HasShadow = false };
        private readonly Label _title = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public Tag()
        {
            _title.SetBinding(Label.TextProperty, nameof(TagTitle));
            _pill.SetDynamicResource(Frame.BorderColorProperty, "PrimaryRed");
            _pill.Content = _title;
            // The button's context is this tag, so its Command binding and the title label's Text
            // binding read this tag's properties.
            var button = new ContentButton { BindingContext = this, Content = _pill };
            button.SetBinding(ContentButton.CommandProperty, nameof(SelectedCommand));
            Content = button;
            // Paints the unselected look at start, since propertyChanged does not run for the
            // default false.
            ShowSelection();
        }

        public string TagTitle
        {
            get => (string)GetValue(TagTitleProperty);
            set => SetValue(TagTitleProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        /// <summary>
        /// Each branch sets both the pill fill and the text colour, so switching either way leaves
        /// no colour from the other state; red comes from the PrimaryRed resource, and white is
        /// fixed.
        /// </summary>
        private void ShowSelection()
        {
            if (IsSelected)
            {
                _pill.SetDynamicResource(BackgroundColorProperty, "PrimaryRed");
                _title.TextColor = Color.White;
            }
            else
            {
                _pill.BackgroundColor = Color.White;
                _title.SetDynamicResource(Label.TextColorProperty, "PrimaryRed");
            }
        }
    }
}
