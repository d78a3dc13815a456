// Stand-in for Xamarin.CommunityToolkit: the view a StateLayout shows for one state.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Content shown for StateKey: the Template repeated RepeatCount times, or else this view itself.
    /// </summary>
    public class StateView : ContentView
    {
        public LayoutState StateKey { get; set; }

        public int RepeatCount { get; set; } = 1;

        public DataTemplate Template { get; set; }
    }
}
