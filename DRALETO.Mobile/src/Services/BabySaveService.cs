/*
 * Fetches baby save stories from the server, returning empty or failed results instead of throwing
 * when offline or on error.
 */
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class BabySaveService
    {
        private readonly BabySavesApiCalls _babySavesApiCalls;
        private readonly TranslationService _translationService;

        public BabySaveService(BabySavesApiCalls babySavesApiCalls, TranslationService translationService)
        {
            _babySavesApiCalls = babySavesApiCalls;
            _translationService = translationService;
        }

        /// <summary>
        /// Offline and failed responses both give an empty list, so callers cannot tell them apart
        /// from having no stories.
        /// </summary>
        public async Task<IList<BabySaveStoryDto>> GetBabySaveStories()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var response = await _babySavesApiCalls.GetBabySaves();
                if (response.WasSuccessful)
                {
                    return response.Data;
                }
            }
            return new List<BabySaveStoryDto>();
        }

        /// <summary>
        /// Being offline, or an exception from the call, gives a Fail result with no message. A
        /// failed server result is returned unchanged.
        /// </summary>
        public async Task<MobileAppResult<BabySaveStoryDto>> GetBabySaveStory(Guid id)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The story id is sent wrapped in a BabySaveStoryRequestDto.
                    return await _babySavesApiCalls.GetBabySave(new BabySaveStoryRequestDto
                    {
                        BabySaveStoryId = id
                    });
                }
            }
            catch
            {
                //ignore
            }
            return MobileAppResult<BabySaveStoryDto>.Fail();
        }
    }
}
