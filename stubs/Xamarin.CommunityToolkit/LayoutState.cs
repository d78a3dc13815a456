// Stand-in for Xamarin.CommunityToolkit: the states a StateLayout can show.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// State of a layout's content; None shows the layout's own children.
    /// </summary>
    public enum LayoutState
    {
        None,
        Loading,
        Saving,
        Success,
        Error,
        Empty
    }
}
