using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    /// <summary>
    /// An editor that grows with its text.
    /// </summary>
    public class ExpandingEditor : Editor
    {
        public ExpandingEditor()
        {
            AutoSize = EditorAutoSizeOption.TextChanges;
        }
    }
}
