/*
 * Fetches the ethnicity list through the public API calls and unwraps its data.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class EthnicityService
    {
        private readonly PublicApiCalls _publicApiCalls;

        public EthnicityService(PublicApiCalls publicApiCalls)
        {
            _publicApiCalls = publicApiCalls;
        }

        public async Task<IList<EthnicityDto>> GetEthnicities()
        {
            try
            {
                var result = await _publicApiCalls.GetEthnicities();

                // An unsuccessful result gives null, while a thrown exception gives an empty list,
                // so callers must cope with both.
                if (result.WasSuccessful)
                {
                    return result.Data;
                }

                return null;
            }
            catch (Exception)
            {
                return new List<EthnicityDto>();
            }
        }
    }
}
