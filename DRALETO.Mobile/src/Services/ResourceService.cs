/*
 * Fetches the resource list from the resource API, tagging each request with the app's current
 * language and signed-in user id from Application.Settings.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.Mobile.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class ResourceService
    {
        private readonly ResourceApiCalls _resourceApiCalls;

        public ResourceService(
            ResourceApiCalls resourceApiCalls)
        {
            _resourceApiCalls = resourceApiCalls;
        }
        
        public async Task<MobileAppResult<IList<ResourceDto>>> GetResources()
        {
            // Both values are read on every call, and the API result is returned as is, with no
            // exception handling.
            return await _resourceApiCalls.GetResources(new ResourceRequestDto()
            {
                Language = Application.Settings.Language,
                UserId = Application.Settings.Authentication.CurrentUserId
            });
        }
    }
}
