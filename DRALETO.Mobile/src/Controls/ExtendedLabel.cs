using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A label whose platform renderer can justify the text.
    /// </summary>
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsJustifiedProperty =
            BindableProperty.Create(nameof(IsJustified), typeof(bool), typeof(ExtendedLabel), false);

        public bool IsJustified
        {
            get => (bool)GetValue(IsJustifiedProperty);
            set => SetValue(IsJustifiedProperty, value);
        }
    }
}
