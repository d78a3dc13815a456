/*
 * Gives each ViewCell row on Android the itembgsel drawable as its background. The drawable is set
 * on whichever view the base renderer returns, whether newly built or recycled from convertView.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ViewCell), typeof(DRALETO.Mobile.Droid.CustomRenderers.GenericViewCellRenderer))]

namespace DRALETO.Mobile.Droid.CustomRenderers
{
    public class GenericViewCellRenderer : ViewCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);

            cell.SetBackgroundResource(Resource.Drawable.itembgsel);

            return cell;
        }
    }
}
