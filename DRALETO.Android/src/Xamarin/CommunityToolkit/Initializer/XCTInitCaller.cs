/*
 * Provides CallInit, which runs the Xamarin Community Toolkit's XCT.Init.
 */
namespace Xamarin.CommunityToolkit.Initializer {
    internal sealed class XCTInitCaller {
        public void CallInit() {
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
