// Stand-in for Microsoft.AppCenter (AppCenter, Crashes, Analytics): reports are kept in memory and
// appended to files in the data folder instead of being sent; whether analytics are on is kept
// there too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Starting Crashes saves an unhandled exception as the crash report the next run reads back.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            if (services.Contains(typeof(Crashes.Crashes)))
                Crashes.Crashes.Watch();
        }
    }

    /// <summary>
    /// Keeps reports in a list and appends each as one JSON line to a file in the data folder.
    /// </summary>
    internal class ReportLog<T>
    {
        private readonly List<T> _reports = new List<T>();
        private readonly string _fileName;

        public ReportLog(string fileName) => _fileName = fileName;

        public IReadOnlyList<T> Reports
        {
            get
            {
                lock (_reports)
                    return _reports.ToArray();
            }
        }

        public void Add(T report)
        {
            lock (_reports)
            {
                _reports.Add(report);
                File.AppendAllText(DataFolder.File(_fileName), JsonConvert.SerializeObject(report) + Environment.NewLine);
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private const string CrashFile = "appcenter-crash.json";
        private static readonly ReportLog<ErrorReport> _errors = new ReportLog<ErrorReport>("appcenter-errors.log");
        private static readonly ErrorReport _lastSessionCrash;
        private static bool _watching;

        /// <summary>
        /// Takes over the crash report a previous run left, so it is read back only once.
        /// </summary>
        static Crashes()
        {
            var file = DataFolder.File(CrashFile);
            if (!File.Exists(file))
                return;
            _lastSessionCrash = JsonConvert.DeserializeObject<ErrorReport>(File.ReadAllText(file));
            File.Delete(file);
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            Console.WriteLine($"[Crashes] {exception.GetType().Name}: {exception.Message}");
            _errors.Add(ErrorReport.Of(exception, properties));
        }

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult(_lastSessionCrash);

        internal static void Watch()
        {
            if (_watching)
                return;
            _watching = true;
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                File.WriteAllText(DataFolder.File(CrashFile), JsonConvert.SerializeObject(ErrorReport.Of((Exception)e.ExceptionObject, null)));
        }
    }

    public class ErrorReport
    {
        public DateTimeOffset AppErrorTime { get; set; }

        /// <summary>
        /// The exception's type, message and stack trace.
        /// </summary>
        public string StackTrace { get; set; }

        public IDictionary<string, string> Properties { get; set; }

        internal static ErrorReport Of(Exception exception, IDictionary<string, string> properties)
            => new ErrorReport { AppErrorTime = DateTimeOffset.Now, StackTrace = exception.ToString(), Properties = properties };
    }

    public class ErrorAttachmentLog
    {
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private const string DisabledFile = "appcenter-analytics-disabled";
        private static readonly ReportLog<EventReport> _events = new ReportLog<EventReport>("appcenter-events.log");
        private static volatile bool _enabled = !File.Exists(DataFolder.File(DisabledFile));

        /// <summary>
        /// The events tracked in this run while enabled, oldest first.
        /// </summary>
        public static IReadOnlyList<EventReport> TrackedEvents => _events.Reports;

        /// <summary>
        /// Kept in the data folder, so the choice holds in later runs as the real SDK's does.
        /// </summary>
        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            if (enabled)
                File.Delete(DataFolder.File(DisabledFile));
            else
                File.WriteAllText(DataFolder.File(DisabledFile), string.Empty);
            return Task.CompletedTask;
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (_enabled)
                _events.Add(new EventReport { Time = DateTimeOffset.Now, Name = name, Properties = properties });
        }
    }

    public class EventReport
    {
        public DateTimeOffset Time { get; set; }
        public string Name { get; set; }
        public IDictionary<string, string> Properties { get; set; }
    }
}
