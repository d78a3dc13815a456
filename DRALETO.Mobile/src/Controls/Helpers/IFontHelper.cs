/*
 * Supplies the primary SkiaSharp typeface for drawing text.
 */
using SkiaSharp;

namespace DRALETO.Mobile.Controls.Helpers
{
    public interface IFontHelper
    {
        SKTypeface GetPrimaryFont();
    }
}
