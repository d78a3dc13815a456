/*
 * A telemetry event titled DeclinedLogin whose MetaData holds one entry, for example
 * NumberOfTimesShown with the value "3".
 */
namespace DRALETO.Mobile.Telemetry.EventModels
{
    public class DeclinedLoginEvent : TelemetryEvent
    {
        public DeclinedLoginEvent(int numberOfTimesShown)
        {
            NumberOfTimesShown = numberOfTimesShown;
        }

        public int NumberOfTimesShown { get; set; }
    }
}
