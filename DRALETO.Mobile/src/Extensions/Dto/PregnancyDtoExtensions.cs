using System.Linq;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;

namespace DRALETO.Mobile.Extensions.Dto
{
    public static class PregnancyDtoExtensions
    {
        /// <summary>
        /// The pregnancy named after its babies, in the order of its babies.
        /// </summary>
        public static string GetName(this PregnancyDto pregnancy, TranslationService translationService)
            => PregnancyHelper.GetName(translationService, pregnancy.Babies?.Select(b => b.Name).ToList());
    }
}
