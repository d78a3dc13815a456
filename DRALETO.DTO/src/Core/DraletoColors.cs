namespace DRALETO.DTO.Core {
    /// <summary>
    /// Brand colours, given as hex strings and, for some, as float channel values.
    /// </summary>
    public class DraletoColors
    {
        /// <summary>
        /// Channels are on a 0 to 1 scale; for example 0x24 is 36, and 36 / 255 is about 0.14.
        /// RgbaValues takes blue before green.
        /// </summary>
        public static readonly RgbaValues PrimaryRed = new RgbaValues(0.93f, 0.16f, 0.14f, 1.0f);
        public const string PrimaryRedHex = "#EC242A";

        public const string PrimaryYellowHex = "#F4C915";
        public static readonly RgbaValues PrimaryTeal = new RgbaValues(0.40f, 0.79f, 0.8f, 1.0f);
        public const string PrimaryTealHex = "#65CBC9";

        public const string FontDarkHex = "#090909";
        public const string FontDefaultHex = "#393939";
        public const string FontLightHex = "#696969";
        public const string FontExtraLightHex = "#999999";
        public const string FontDisabledHex = "#BDBDBD";

        public const string DisabledWhiteHex = "#E5E5E5";
    }
}
