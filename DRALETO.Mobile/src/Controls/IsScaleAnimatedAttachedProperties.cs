/*
 * Attached property that adds a ScaleAnimationTabBehavior to a view when set to true and removes
 * it when set to false. Its change callback compares the requested state with whether the behavior
 * is already attached.
 */
using System.Collections.Generic;
using System.Linq;
using DRALETO.Mobile.Controls.Behaviors;
using Xamarin.Forms;

namespace DRALETO.Mobile.Controls
{
    public static class IsScaleAnimatedAttachedProperties
    {
        public static readonly BindableProperty EnabledProperty =
            BindableProperty.CreateAttached("Enabled", typeof(bool), typeof(IsScaleAnimatedAttachedProperties), false, BindingMode.OneWay, null, OnPropertyEnabledChanged);

        private static void OnPropertyEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not views have no Behaviors collection, so they are ignored.
            if (!(bindable is View view))
            {
                return;
            }

            var enabled = (bool)newValue;
            // The behavior is added only when none is found and removed only when one is found, so
            // setting the same value again does not stack behaviors.
            var toRemove = view.Behaviors.SingleOrDefault(x => x is ScaleAnimationTabBehavior);

            if (toRemove != null && !enabled)
            {
                view.Behaviors.Remove(toRemove);
            }

            if (toRemove == null && enabled)
            {
                var behavior = new ScaleAnimationTabBehavior();
                view.Behaviors.Add(behavior);
            }
        }

        public static bool GetEnabled(BindableObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(BindableObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
    }
}
