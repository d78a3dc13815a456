/*
 * Renders IconView on Android as a native ImageView. The image view is created on the first
 * attach. On that attach and on each change of Source or Foreground, UpdateBitmap looks up a
 * drawable by the Source name, tints it with Foreground, and tells the element its native size
 * changed so layout can remeasure.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using DRALETO.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AImageView = global::Android.Widget.ImageView;

[assembly: ExportRenderer(typeof(IconView), typeof(DRALETO.Mobile.Droid.CustomRenderers.IconViewRenderer))]

namespace DRALETO.Mobile.Droid.CustomRenderers
{
    public class IconViewRenderer : ViewRenderer<IconView, AImageView>
    {
        private bool _isDisposed;

        public IconViewRenderer(global::Android.Content.Context context)
                : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls a no-op and stops UpdateBitmap after disposal.
            if (_isDisposed)
                return;

            _isDisposed = true;

            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<IconView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var imageView = new AImageView(Context);
                SetNativeControl(imageView);
            }

            UpdateBitmap(e.OldElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == IconView.SourceProperty.PropertyName)
                UpdateBitmap();

            if (e.PropertyName == IconView.ForegroundProperty.PropertyName)
                UpdateBitmap();
        }

        private void UpdateBitmap(IconView previous = null)
        {
            // With no element or source there is nothing to draw, so the current image stays.
            if (_isDisposed || string.IsNullOrWhiteSpace(Element?.Source))
                return;

            try
            {
                Drawable drawable = ResourceManager.GetDrawable(Context, Element.Source);

                // Mutate gives this drawable its own state, so the tint and alpha do not leak into
                // other uses of the resource.
                drawable.Mutate();
                // The filter multiplies and then adds the same colour per channel, clamped to 255.
                // For red (255,0,0), red becomes src+255 and clamps to 255, while green and blue
                // become 0, so pixels turn pure red.
                drawable.SetColorFilter(new LightingColorFilter(Element.Foreground.ToAndroid(), Element.Foreground.ToAndroid()));
                drawable.Alpha = Element.Foreground.ToAndroid().A;

                Control.SetImageDrawable(drawable);

                ((IVisualElementController)Element).NativeSizeChanged();
            }

            catch (Exception ex)
            {
                // Any failure is written to the console rather than thrown to the caller.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
