/*
 * Fetches the onboarding questions in a requested language and the signed-in user's saved answers,
 * each with one GET through the inherited Get helper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.Api
{
    public class OnboardingQuestionsApiCalls : BaseApiCalls
    {
        public OnboardingQuestionsApiCalls(TelemetryService telemetryService) : base(telemetryService)
        {
        }

        public Task<MobileAppResult<OnboardingQuestionsResponseDto>> GetOnboardingQuestions(OnboardingQuestionRequestDto request)
        {
            // Only the request's Language reaches the server, so the caller picks the language
            // here instead of the inherited Language property.
            return Get<OnboardingQuestionsResponseDto>($"api/onboardingquestions?language={request.Language}");
        }

        /// <summary>
        /// The signed-in user's answers.
        /// </summary>
        public Task<MobileAppResult<IList<OnboardingQuestionResponseDto>>> GetUsersResponses()
        {
            return Get<IList<OnboardingQuestionResponseDto>>("api/onboardingquestions/responses");
        }
    }
}
