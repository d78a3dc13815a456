namespace DRALETO.Mobile.Resources.Translations
{
    /// <summary>
    /// The app's texts: Translations.resx (English) and Translations.es.resx (Spanish), embedded as
    /// TranslationService.ResourceId and read by key through TranslationService.
    /// </summary>
    internal static class Translations
    {
    }
}
