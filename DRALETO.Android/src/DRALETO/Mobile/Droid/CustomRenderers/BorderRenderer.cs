/*
 * Builds an Android GradientDrawable that draws a filled, optionally rounded and bordered
 * background from Xamarin.Forms colours and sizes. The renderer keeps the last drawable it built
 * and disposes it either on the next build or when the renderer itself is disposed.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using XColor = Xamarin.Forms.Color;
using Xamarin.Forms.Platform.Android;

namespace DRALETO.Mobile.Droid.CustomRenderers
{
    public class BorderRenderer : IDisposable
    {
        /// <summary>
        /// Holds the most recently returned drawable. This instance owns it and disposes it when it
        /// is replaced or on Dispose.
        /// </summary>
        private GradientDrawable _background;

        public void Dispose()
        {
            Dispose(true);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _background != null)
            {
                _background.Dispose();
                _background = null;
            }
        }

        public Drawable GetBorderBackground(Context context, XColor borderColor, XColor backgroundColor, float borderWidth, float borderRadius)
        {
            // Each renderer keeps one drawable, so calling this again disposes the one returned
            // before; callers should not keep using an earlier result.
            if (_background != null)
            {
                _background.Dispose();
                _background = null;
            }

            // Negative sizes clamp to zero, so a width of -2 gives no stroke and a radius of -5
            // gives square corners.
            borderWidth = borderWidth > 0 ? borderWidth : 0;
            borderRadius = borderRadius > 0 ? borderRadius : 0;
            // Default maps to transparent, so a Default border colour never draws a stroke.
            borderColor = borderColor != XColor.Default ? borderColor : XColor.Transparent;
            backgroundColor = backgroundColor != XColor.Default ? backgroundColor : XColor.Transparent;

            // Converts device-independent units to pixels for the current display density.
            float pxStrokeWidth = context.ToPixels(borderWidth);
            float cornerRadius = context.ToPixels(borderRadius);

            _background = new GradientDrawable();
            _background.SetColor(backgroundColor.ToAndroid());

            if (cornerRadius > 0)
            {
                _background.SetCornerRadius(cornerRadius);
            }

            if (borderColor != XColor.Transparent && pxStrokeWidth > 0)
            {
                // The pixel width is truncated to an int, so 2.7 px becomes 2 px.
                _background.SetStroke((int)pxStrokeWidth, borderColor.ToAndroid());
            }

            return _background;
        }
    }
}
