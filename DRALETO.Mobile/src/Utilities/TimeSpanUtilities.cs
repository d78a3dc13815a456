/*
 * Extension methods that format a TimeSpan as total minutes, plus an Initialize method that stores
 * a TranslationService resolved from the Prism container.
 */
using DRALETO.Mobile.Services;
using Prism.Ioc;

namespace DRALETO.Mobile.Utilities
{
    public static class TimeSpanUtilities
    {
        private static TranslationService _translationService;
        public static void Initialize(IContainerProvider container)
        {
            _translationService = container.Resolve<TranslationService>();
        }

        /// <summary>
        /// Hours are folded into the minutes and seconds always get two digits, so 1 h 5 min 7 s
        /// gives "65:07". Spans under an hour use Minutes alone.
        /// </summary>
        public static string ToFormatedTime(this System.TimeSpan span)
        {
            string minutes;
            if (span.Hours > 0)
            {
                minutes = (span.Hours * 60 + span.Minutes).ToString();
            }
            else
            {
                minutes = span.Minutes.ToString();
            }
            string sec = span.ToString("ss");
            return $"{minutes}:{sec}";
        }

        /// <summary>
        /// Rounds to the nearest whole minute, with 30 seconds rounding up, so 1 h 2 min 30 s gives
        /// "63" and 29 s gives "0".
        /// </summary>
        public static string ToMinutesString(this System.TimeSpan span)
        {
            var time = span.Minutes;
            if (span.Seconds >= 30)
            {
                time++;
            }

            if (span.Hours > 0)
            {
                time += span.Hours * 60;
            }

            return time.ToString();
        }

    }
}
