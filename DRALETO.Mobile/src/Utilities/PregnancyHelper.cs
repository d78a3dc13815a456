/*
 * Joins a list of names into one translated display string, and falls back to a translated
 * placeholder when the list is null or empty.
 */
using DRALETO.Mobile.Services;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DRALETO.Mobile.Utilities
{
    public static class PregnancyHelper
    {
        public static string GetName(TranslationService translationService, IList<string> names)
        {
            if (names is null || !names.Any())
            {
                return translationService.Translate("UnknownPregnancy");
            }

            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(names.FirstOrDefault());

            // Only the middle names go through this format, from index 1 to Count-2. For
            // ["A","B","C"] only "B" does, and for two names the loop never runs.
            for (int i = 1; i < names.Count - 1; i++)
            {
                stringBuilder.Append(string.Format(translationService.Translate("NameListFirstPart"), names[i]));
            }

            if (names.Count > 1)
            {
                stringBuilder.Append(string.Format(translationService.Translate("NameListLastPart"), names?.LastOrDefault()));
            }

            return stringBuilder.ToString();
        }
    }
}
