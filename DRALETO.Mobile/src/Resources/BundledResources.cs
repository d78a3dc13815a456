namespace DRALETO.Resources
{
    /// <summary>
    /// The app's bundled resources: texts under DRALETO.Mobile.Resources.Translations, images as drawables of the Android head.
    /// </summary>
    internal static class BundledResources
    {
    }
}
