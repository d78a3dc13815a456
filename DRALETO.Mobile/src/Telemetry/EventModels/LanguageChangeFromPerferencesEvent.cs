/*
 * A telemetry event with no properties, titled LanguageChangeFromPerferences, with empty MetaData.
 */
namespace DRALETO.Mobile.Telemetry.EventModels
{
    public class LanguageChangeFromPerferencesEvent : TelemetryEvent
    {
    }
}
