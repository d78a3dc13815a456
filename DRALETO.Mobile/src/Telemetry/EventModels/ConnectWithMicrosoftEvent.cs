/*
 * A telemetry event with no properties, titled ConnectWithMicrosoft, with empty MetaData.
 */
namespace DRALETO.Mobile.Telemetry.EventModels
{
    public class ConnectWithMicrosoftEvent : TelemetryEvent
    {
    }
}
