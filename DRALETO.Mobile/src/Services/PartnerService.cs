/*
 * Loads the partner list from the partner API, asking for it in the language stored in application
 * settings. Nothing is caught, so exceptions from the call reach the caller.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class PartnerService
    {
        #region Services

        private readonly PartnerApiCalls _partnerApiCalls;
        private readonly CultureInfoService _cultureInfoService;

        public PartnerService(
            PartnerApiCalls partnerApiCalls,
            CultureInfoService cultureInfoService)
        {
            _partnerApiCalls = partnerApiCalls;
            _cultureInfoService = cultureInfoService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a list of all partners
        /// </summary>
        public async Task<IList<PartnerDto>> GetPartners()
        {
            // The language comes from the stored Application.Settings value, not from the culture
            // service held in the field.
            var request = new PartnerRequestDto()
            {
                Language = Application.Settings.Language,
            };

            var result = await _partnerApiCalls.GetPartners(request);

            // Data is read without checking WasSuccessful.
            return result.Data.Partners;
        }

        #endregion
    }
}
