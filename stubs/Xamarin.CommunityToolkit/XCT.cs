// Stand-in for Xamarin.CommunityToolkit: the toolkit's start-up call and namespaces the app
// imports without using a type from them.
namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// Init is called from the platform project so this assembly, and with it the toolkit's
    /// XAML namespace, is loaded before any page is parsed.
    /// </summary>
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.ObjectModel { internal static class NamespaceMarker { } }

namespace Xamarin.CommunityToolkit.Extensions { internal static class NamespaceMarker { } }

namespace Xamarin.CommunityToolkit.Behaviors { internal static class NamespaceMarker { } }
