/*
 * Loads the bundled font asset into a SkiaSharp typeface. The asset stream is copied into a memory
 * stream and then disposed, while the memory stream is handed to the typeface and left open.
 */
using DRALETO.Mobile.Controls.Helpers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRALETO.Mobile.Droid
{
    public class FontHelper_Android : IFontHelper
    {
        public SKTypeface GetPrimaryFont()
        {
            SKTypeface typeface;

            using (Stream stream = SplashActivity.Context.Assets.Open("cooplight.otf"))
            {
                MemoryStream memStream = new MemoryStream();
                stream.CopyTo(memStream);
                memStream.Flush();
                // Rewinds after the copy so the typeface reads the font from its first byte.
                memStream.Position = 0;

                typeface = SKTypeface.FromStream(memStream);
            }

            return typeface;
        }
    }
}
