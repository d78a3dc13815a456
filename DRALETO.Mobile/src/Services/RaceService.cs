/*
 * Loads race options from the public API. It returns the list on success, null for an unsuccessful
 * result and an empty list when the call throws, so callers must handle both null and empty.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class RaceService
    {
        private readonly PublicApiCalls _publicApiCalls;

        public RaceService(PublicApiCalls publicApiCalls)
        {
            _publicApiCalls = publicApiCalls;
        }

        public async Task<IList<RaceDto>> GetRaces()
        {
            try
            {
                var result = await _publicApiCalls.GetRaces();

                if (result.WasSuccessful)
                {
                    return result.Data;
                }

                return null;
            }
            catch (Exception)
            {
                return new List<RaceDto>();
            }
        }
    }
}
