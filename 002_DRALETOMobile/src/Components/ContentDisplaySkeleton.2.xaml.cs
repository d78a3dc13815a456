using DRALETO.Mobile.CommonControls;
using DRALETO.Mobile.Constants;
using DRALETO.Mobile.ViewModels;
using DRALETO.DTO;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    /// <summary>
    /// Default is the zero value, so an unset field of this type reads as Default.
    /// </summary>
    public enum ContentDisplaySkeletonSize
    {
        Default,
        Large,
        ExtraLarge
    }
}
