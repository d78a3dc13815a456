/*
 * Shows a bold header label with a hidden description label under it, and each tap on the header
 * flips whether the description is visible. Both labels bind to this control's Header and
 * Description because the inner stack's BindingContext is the control itself.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A header whose description opens and closes when the header is tapped.
    /// </summary>
    public class Expander : ContentView
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(string), typeof(Expander), string.Empty);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(Expander), string.Empty);

        public Expander()
        {
            var header = new Label { FontAttributes = FontAttributes.Bold };
            header.SetBinding(Label.TextProperty, nameof(Header));
            // Starts closed. The open or closed state lives only in this label's IsVisible and is
            // not exposed as a property.
            var description = new Label { IsVisible = false };
            description.SetBinding(Label.TextProperty, nameof(Description));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => description.IsVisible = !description.IsVisible;
            header.GestureRecognizers.Add(tap);
            Content = new StackLayout { Spacing = 5, BindingContext = this, Children = { header, description } };
        }

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
    }
}
