// Stand-in for Rg.Plugins.Popup: a page shown over the current page, outside its navigation stack.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Enums { internal static class NamespaceMarker { } }

namespace Rg.Plugins.Popup.Animations { internal static class NamespaceMarker { } }
