/*
 * Adds a tap recognizer to the view when attached and removes it when detached, running a quick
 * shrink-then-restore scale animation on each tap.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls.Behaviors
{
    /// <summary>
    /// Shrinks the view to 95% and back when it is tapped.
    /// </summary>
    public class ScaleAnimationTabBehavior : Behavior<View>
    {
        private readonly TapGestureRecognizer _tapGestureRecognizer = new TapGestureRecognizer();

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _tapGestureRecognizer.Tapped += OnTapped;
            bindable.GestureRecognizers.Add(_tapGestureRecognizer);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.GestureRecognizers.Remove(_tapGestureRecognizer);
            _tapGestureRecognizer.Tapped -= OnTapped;
            base.OnDetachingFrom(bindable);
        }

        private static async void OnTapped(object sender, System.EventArgs e)
        {
            var view = (View)sender;
            // The sender is the view the recognizer was added to. Awaiting the 50 ms shrink before
            // the 25 ms return keeps the two animations from overlapping.
            await view.ScaleTo(0.95, 50, Easing.CubicOut);
            await view.ScaleTo(1, 25, Easing.CubicIn);
        }
    }
}
