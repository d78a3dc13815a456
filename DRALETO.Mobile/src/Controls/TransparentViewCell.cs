using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// A list cell that shows no selection highlight; the platform renderer sets its background.
    /// </summary>
    public class TransparentViewCell : ViewCell
    {
    }
}
