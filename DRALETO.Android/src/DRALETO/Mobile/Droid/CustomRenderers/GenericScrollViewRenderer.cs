/*
 * The assembly attribute below makes Xamarin.Forms render ScrollView with this class, which adds
 * nothing to the base Android renderer.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(DRALETO.Mobile.Droid.CustomRenderers.GenericScrollViewRenderer))]

namespace DRALETO.Mobile.Droid.CustomRenderers
{
    /// <summary>
    /// Uses the standard scroll view behaviour unchanged.
    /// </summary>
    public class GenericScrollViewRenderer : ScrollViewRenderer
    {
        /// <summary>
        /// Only passes the Android context on to the base renderer.
        /// </summary>
        public GenericScrollViewRenderer(Context context) : base(context)
        {
        }
    }
}
