/*
 * Translates text, with an optional native language that defaults to null.
 */
namespace DRALETO.Mobile.Services
{
    public interface ITranslationService
    {
        string Translate(string text, string nativeLanguage = null);
    }
}
