/*
 * Defines the app palette as hex string constants, each paired with a static Color that converts
 * the matching constant when read.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Application
{
    public class AppColors
    {
        /// <summary>
        /// Each Color property calls Color.FromHex on every access, so editing a Hex constant
        /// updates both the string form and the Color form.
        /// </summary>
        public static Color PrimaryRed => Color.FromHex(PrimaryRedHex);
        public const string PrimaryRedHex = "#EC242A";
        public static Color PrimaryYellow => Color.FromHex(PrimaryYellowHex);
        public const string PrimaryYellowHex = "#F4C915";
        public static Color PrimaryTeal => Color.FromHex(PrimaryTealHex);
        public const string PrimaryTealHex = "#65CBC9";

        public static Color FontDark => Color.FromHex(FontDarkHex);
        public const string FontDarkHex = "#090909";

        public static Color FontDefault => Color.FromHex(FontDefaultHex);
        public const string FontDefaultHex = "#393939";

        public static Color FontLight => Color.FromHex(FontLightHex);
        public const string FontLightHex = "#696969";

        public static Color FontExtraLight => Color.FromHex(FontExtraLightHex);
        public const string FontExtraLightHex = "#999999";

        public static Color FontDisabled => Color.FromHex(FontDisabledHex);
        public const string FontDisabledHex = "#BDBDBD";

        /// <summary>
        /// Unlike the others, this is a static field set once from its own literal, so changing
        /// DisabledWhiteHex does not change it.
        /// </summary>
        public static Color DisabledWhite = Color.FromHex("#E5E5E5");
        public const string DisabledWhiteHex = "#E5E5E5";
    }
}
