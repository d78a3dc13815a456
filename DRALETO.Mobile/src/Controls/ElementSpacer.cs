using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// Empty space before the first or after the last row of a list.
    /// </summary>
    public class ElementSpacer : BoxView
    {
        public ElementSpacer()
        {
            HeightRequest = 7.5;
            Color = Color.Transparent;
        }
    }
}
