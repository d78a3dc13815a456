/*
 * Gives the bubble diameter and font size, with defaults on the abstract base and phone and tablet
 * subclasses overriding both.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Application
{
    public abstract class AppConstants
    {
        public virtual double BubbleDiameter => 130.0;
        public virtual double BubbleFontSize => 18.0;
    }

    public class PhoneConstants : AppConstants
	{
        public override double BubbleDiameter => 150.0;
        /// <summary>
        /// Same value as the base default.
        /// </summary>
        public override double BubbleFontSize => 18.0;
    }

    public class TabletConstants : AppConstants
    {
        public override double BubbleDiameter => 200.0;
        public override double BubbleFontSize => 28.0;
    }
}
