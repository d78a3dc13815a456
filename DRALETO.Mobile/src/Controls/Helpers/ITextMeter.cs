/*
 * Measures text at a given width and font size, with an optional font name.
 */
namespace DRALETO.Mobile.Controls.Helpers
{
    public interface ITextMeter
    {
        double MeasureTextSize(string text, double width, double fontSize, string fontName = null);
    }
}
