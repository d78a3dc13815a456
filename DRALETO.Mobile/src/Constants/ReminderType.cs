/*
 * Kinds of reminder: repeating, one-time, or an entry for adding a new one.
 */
namespace DRALETO.Mobile.Constants
{
    public enum ReminderType
    {
        Repeating,
        OneTime,
        AddNew
    }
}
