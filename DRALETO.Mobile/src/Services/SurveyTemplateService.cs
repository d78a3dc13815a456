/*
 * Requests surveys from the survey API for a pregnancy and saves survey responses. A pregnancy id
 * and a list of trigger type values are sent, and the caller receives either the survey data or
 * null. Saving collapses the API result into a plain success or failure.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class SurveyTemplateService
    {
        private readonly SurveyApiCalls _surveyApiCalls;

        public SurveyTemplateService(SurveyApiCalls surveyApiCalls)
        {
            _surveyApiCalls = surveyApiCalls;
        }

        /// <summary>
        /// Gets the Postkicking survey responses
        /// </summary>
        public async Task<RequestedSurveyResponseDto> GetPostKickingSurvey(Guid pregnancyId)
        {
            // The post-kicking request always asks for templates triggered by both session finish
            // and pregnancy finish, sent as the enum's integer values.
            var result = await _surveyApiCalls.GetSurveys(new SurveyRequestDto()
            {
                PregnancyId = pregnancyId,
                SurveyTemplateTriggers = new List<int>
                {
                    (int)SurveyTemplateTriggerType.SessionFinished,
                    (int)SurveyTemplateTriggerType.PregnancyFinished,
                }
            });

            if (result.WasSuccessful)
            {
                return result.Data;
            }
            
            // An unsuccessful result gives null; exceptions from the call are not caught here.
            return null;
        }

        /// <summary>
        /// Same request shape as GetPostKickingSurvey, but the caller chooses the trigger values.
        /// </summary>
        public async Task<RequestedSurveyResponseDto> GetAvailableSurveys(IList<int> triggerValues, Guid pregnancyId)
        {
            var requestParameters = new SurveyRequestDto()
            {
                PregnancyId = pregnancyId,
                SurveyTemplateTriggers = triggerValues,
            };

            var result = await _surveyApiCalls.GetSurveys(requestParameters);

            if (result.WasSuccessful)
            {
                return result.Data;
            }

            return null;
        }

        public async Task<MobileAppResult> SaveSurveyResponses(SyncSurveyResponseDto syncSurveyResponse)
        {
            var result = await _surveyApiCalls.SaveSurveyResponses(syncSurveyResponse);

            // Only WasSuccessful is carried into a new result; nothing else from the API result is
            // passed on.
            if (result.WasSuccessful)
            {
                return MobileAppResult.Success();
            }

            return MobileAppResult.Fail();
        }
    }
}
