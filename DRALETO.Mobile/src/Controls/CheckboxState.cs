/*
 * Three states a checkbox control can show, with Partial besides Checked and Unchecked.
 */
namespace DRALETO.Mobile.Controls
{
    public enum CheckboxState
    {
        Checked,
        Unchecked,
        Partial
    }
}
