using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// The languages the app offers. The current one is stored by its code in
    /// Application.Settings.Language and applied as the culture of every thread.
    /// </summary>
    public class CultureInfoService
    {
        private static readonly IList<LanguageInfo> _languages = new List<LanguageInfo>
        {
            new LanguageInfo("en", "English"),
            new LanguageInfo("es", "Español")
        };

        private readonly DataSyncService _dataSyncService;

        public CultureInfoService(DataSyncService dataSyncService)
        {
            _dataSyncService = dataSyncService;
        }

        /// <summary>
        /// Applies the stored language; an unknown one falls back to English.
        /// </summary>
        public static void Init()
        {
            Apply(Find(Application.Settings.Language));
        }

        /// <summary>
        /// Finds a language by its name or its code. Anything else gives English.
        /// </summary>
        private static LanguageInfo Find(string language)
            => _languages.FirstOrDefault(l => l.LanguageName == language || l.LanguageCode == language) ?? _languages[0];

        private static void Apply(LanguageInfo language)
        {
            Application.Settings.Language = language.LanguageCode;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = language.CultureInfo;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = language.CultureInfo;
        }

        public IList<LanguageInfo> GetLanguages() => _languages;

        public LanguageInfo GetCurrentLanguage() => Find(Application.Settings.Language);

        public LanguageInfo GetLanguageByLanguageName(string nativeLanguage) => Find(nativeLanguage);

        /// <summary>
        /// Applies the language and syncs again, not awaited, so that the daily messages in it reach
        /// the phone.
        /// </summary>
        public void SetLanguage(LanguageInfo language)
        {
            Apply(language);
            _ = _dataSyncService.SyncData();
        }
    }

    /// <summary>
    /// A language the app is translated into, named in that language.
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(string languageCode, string languageName)
        {
            LanguageCode = languageCode;
            LanguageName = languageName;
            CultureInfo = new CultureInfo(languageCode);
        }

        public string LanguageCode { get; }
        public string LanguageName { get; }
        public string DisplayName => LanguageName;
        public CultureInfo CultureInfo { get; }
    }
}
