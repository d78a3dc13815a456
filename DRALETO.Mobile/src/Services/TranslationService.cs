using System;
using System.Globalization;
using System.Resources;
using DRALETO.Mobile.Resources.Translations;

namespace DRALETO.Mobile.Services
{
    public class TranslationService : ITranslationService
    {
        private readonly CultureInfoService _cultureInfoService;

        public TranslationService(CultureInfoService cultureInfoService)
        {
            _cultureInfoService = cultureInfoService;
        }

        public const string ResourceId = "DRALETO.Mobile.Resources.Translations.Translations";

        /// <summary>
        /// One ResourceManager per process, built on first use and shared by all instances.
        /// </summary>
        static readonly Lazy<ResourceManager> _resourceManager = new Lazy<ResourceManager>(() =>
        {
            return new ResourceManager(ResourceId, typeof(TranslationService).Assembly);
        });

        public string Translate(string text, string nativeLanguage = null)
        {
            LanguageInfo currentLanguage;

            // A non-null nativeLanguage selects the language by name instead of the current one.
            if(nativeLanguage != null)
                currentLanguage = _cultureInfoService.GetLanguageByLanguageName(nativeLanguage);
            else
                currentLanguage = _cultureInfoService.GetCurrentLanguage();


            var cultureInfo = currentLanguage.CultureInfo;

            //Grab the resource string
            var returnValue = _resourceManager.Value.GetString(text, cultureInfo);

            //If could not find translated string...
            if (returnValue == null)
            {
                //Look for the "Oops!" Text In the phrase that was not found
                returnValue = _resourceManager.Value.GetString("Oops", cultureInfo) + " '" + text + "'";

                //If could not find that, set the message to just include the text that was not found
                if (returnValue == null)
                {
                    returnValue = "Language Not Translated: '" + text + "'";
                }
            }

            return returnValue;
        }
    }
}
