/*
 * Declares an empty event-arguments type that carries no data.
 */
namespace DRALETO.Mobile.Controls
{
    public class CheckboxToggledEventArgs
    {
        public CheckboxToggledEventArgs()
        {
        }
    }
}
