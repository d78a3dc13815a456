using DRALETO.Mobile.Telemetry;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace DRALETO.Mobile.Application
{
    /// <summary>
    /// Sends telemetry events to App Center analytics. The app carries no App Center secret.
    /// </summary>
    public static class TelemetryReporting
    {
        public static void Initialize()
        {
            AppCenter.Start(string.Empty, typeof(Analytics), typeof(Crashes));
        }

        public static void ReportEvent(TelemetryEvent telemetryEvent)
        {
            Analytics.TrackEvent(telemetryEvent.Title, telemetryEvent.MetaData);
        }
    }
}
