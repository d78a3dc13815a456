/*
 * Names daily-message categories as string constants. Each value is the exact text, spaces and
 * punctuation included, so code matching on these strings must use them unchanged.
 */
using System;

namespace DRALETO.Mobile.Database.Constants
{
    public static class DailyMessageTypes
    {
        public const string Share = "Share";
        public const string WhyCount = "Why Count?";
        public const string Donate = "Donate";
        public const string Rate = "Rate";
        public const string FAQ = "FAQ";

        public const string Empowerment = "Empowerment";
        public const string Tip = "Tip";
        public const string BabySave = "Baby Save";
        public const string Ambassador = "Ambassador";
        public const string Founder = "Founder";
        public const string Random = "Random";
    }

}
