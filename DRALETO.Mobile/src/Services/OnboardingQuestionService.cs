/*
 * Fetches onboarding questions in the user's current language and the user's saved answers through
 * the onboarding API wrapper, and keeps exceptions away from callers. The two methods fail in
 * different shapes: questions become an empty list on any exception, while responses become null
 * when the call is unsuccessful or throws, so callers must handle both.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class OnboardingQuestionService
    {
        #region Services

        private readonly OnboardingQuestionsApiCalls _onboardingQuestionsApiCalls;
        private readonly AuthService _authService;
        private readonly CultureInfoService _cultureInfoService;

        public OnboardingQuestionService(AuthService authService, OnboardingQuestionsApiCalls onboardingQuestionsApiCalls, CultureInfoService cultureInfoService)
        {
            _authService = authService;
            _onboardingQuestionsApiCalls = onboardingQuestionsApiCalls;
            _cultureInfoService = cultureInfoService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a list of all onboarding questions
        /// </summary>
        public async Task<IList<OnboardingQuestionDto>> GetOnboardingQuestions()
        {
            try
            {
                LanguageInfo currentLanguage = _cultureInfoService.GetCurrentLanguage();

                // The language code of the current language is sent so the server returns question
                // text in that language.
                var request = new OnboardingQuestionRequestDto { Language = currentLanguage.LanguageCode };

                var result = await _onboardingQuestionsApiCalls.GetOnboardingQuestions(request);

                // WasSuccessful is not checked here; any exception, including one raised while
                // reading Data, is turned into an empty list by the catch below.
                return result.Data.OnboardingQuestions;
            }
            catch
            {
                return new List<OnboardingQuestionDto>();
            }
        }

        public async Task<IList<OnboardingQuestionResponseDto>> GetUsersResponses()
        {

            try
            {
                var result = await _onboardingQuestionsApiCalls.GetUsersResponses();

                // An unsuccessful result and a caught exception both fall through to the null
                // return below.
                if (result.WasSuccessful)
                {
                    return result.Data;
                }
            }
            catch
            {

            }
            return null;
        }

        #endregion
    }
}
