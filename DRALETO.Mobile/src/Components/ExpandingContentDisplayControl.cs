using Xamarin.Forms;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// A ContentDisplayControl whose description stays folded until the card is tapped.
    /// </summary>
    public class ExpandingContentDisplayControl : ContentDisplayControl
    {
        public ExpandingContentDisplayControl()
        {
            Expanded = false;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Expanded = !Expanded;
            GestureRecognizers.Add(tap);
        }
    }
}
