/*
 * Requests video categories from the API for the language in application settings and returns the
 * category list from the result's Data.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class VideoService
    {
        private readonly VideoApiCalls _videoApiCalls;
        private readonly CultureInfoService _cultureInfoService;

        public VideoService(VideoApiCalls videoApiCalls, CultureInfoService cultureInfoService)
        {
            _videoApiCalls = videoApiCalls;
            _cultureInfoService = cultureInfoService;
        }

        public async Task<IList<VideoCategoryTypeDto>> GetVideos()
        {
            // The request carries only the language, so the returned categories follow whatever
            // language is saved in settings at call time.
            VideoRequestDto request = new VideoRequestDto() { Language = Application.Settings.Language };
            var result = await _videoApiCalls.GetVideos(request);

            return result.Data.VideoCategoryTypes;
        }
    }
}
