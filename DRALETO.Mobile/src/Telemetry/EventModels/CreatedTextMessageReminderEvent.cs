/*
 * An empty public class deriving only from object, so it has no Title or MetaData.
 */
namespace DRALETO.Mobile.Telemetry.EventModels
{
    public class CreatedTextMessageReminderEvent
    {
    }
}
