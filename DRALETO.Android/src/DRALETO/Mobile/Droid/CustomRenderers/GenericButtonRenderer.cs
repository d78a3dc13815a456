/*
 * Registers this renderer for every Xamarin.Forms Button on Android. It shows the text as written
 * and centred, and hooks the native view's Touch event so that press, release and cancel animate
 * the button's scale. The handler is attached when an element arrives and detached on disposal.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Button), typeof(DRALETO.Mobile.Droid.CustomRenderers.GenericButtonRenderer))]

namespace DRALETO.Mobile.Droid.CustomRenderers
{
    /// <summary>
    /// Shrinks the button to 95% while pressed and restores it on release or cancel; the command runs
    /// only on release, never on press.
    /// </summary>
    public class GenericButtonRenderer : ButtonRenderer
    {
        public GenericButtonRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Control.Touch -= CustomButtonOnTouch;
            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Detaching before attaching keeps a single subscription when the renderer moves to a
            // new element, so one release cannot run the command twice.
            if (e.OldElement != null)
                Control.Touch -= CustomButtonOnTouch;

            if (e.NewElement != null)
                Control.Touch += CustomButtonOnTouch;

            if (Control != null)
            {
                Control.SetAllCaps(false);
                Control.TextAlignment = global::Android.Views.TextAlignment.Center;
            }
        }

        private void CustomButtonOnTouch(object sender, TouchEventArgs touchEventArgs)
        {
            // A null event args or event gives a null action, which matches no case and is
            // ignored.
            switch (touchEventArgs?.Event?.Action)
            {
                case MotionEventActions.Down:
                    Element.ScaleTo(0.95, 50, Easing.CubicOut);
                    break;

                case MotionEventActions.Up:
                    Element.ScaleTo(1, 50, Easing.CubicIn);
                    // ScaleTo is not awaited, so the command runs while the restore animation is
                    // still starting.
                    Element?.Command?.Execute(Element.CommandParameter);
                    break;

                case MotionEventActions.Cancel:
                    Element.ScaleTo(1, 50, Easing.CubicIn);
                    break;
            }
        }
    }
}
