/*
 * Wraps the user API calls behind a service that builds request DTOs from method arguments and
 * persisted application settings, and maps results for callers. Contact details and onboarding
 * answers are combined into one demographics DTO and saved through SaveUserDemographics. Account
 * deletion checks connectivity first. GetRecentData writes fetched pregnancy and kick-session data
 * into the shared KickData settings and reports any failure to telemetry instead of throwing.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Services;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class UserService
    {
        private readonly TranslationService _translationService;
        private readonly TelemetryService _telemetryService;
        private readonly UserApiCalls _userApiCalls;

        public UserService(TranslationService translationService, TelemetryService telemetryService, UserApiCalls userApiCalls)
        {
            _translationService = translationService;
            _telemetryService = telemetryService;
            _userApiCalls = userApiCalls;
        }

        /// <summary>
        /// The same userId is copied into the outer DTO and both nested DTOs, and the language
        /// comes from the current app settings rather than from a parameter.
        /// </summary>
        public async Task<MobileAppResult> SaveContactInfo(int userId, string firstName, string email, string postalCode, string ethnicity, int race, bool emailCommunication, IList<OnboardingQuestionResponseDto> questionResponses)
        {
            UserDemographicsDto dto = new UserDemographicsDto()
            {
                UserId = userId,
                ContactInformation = new UserContactInfoDto() { UserId = userId, Email = email, Ethnicity = ethnicity, FirstName = firstName, PostalCode = postalCode, Race = race },
                UserSettings = new UserSettingsDto() { UserId = userId, Language = Application.Settings.Language, EmailOptIn = emailCommunication },
                OnboardingQuestionResponses = questionResponses
            };

           return await this.SaveUserDemographics(dto);

        }

        public async Task<MobileAppResult> SaveUserDemographics(UserDemographicsDto dto)
        {
            return await _userApiCalls.SaveDemographics(dto);
        }

        internal async Task<MobileAppResult> ChangePassword(string password, string confirmPassword)
        {
            return await _userApiCalls.ChangePassword(password, confirmPassword);
        }

        /// <summary>
        /// When the device is offline, no API call is made; a failed result with the translated
        /// "NotConnected" message is returned instead.
        /// </summary>
        public async Task<MobileAppResult<bool>> DeleteCurrentUsersAccount()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return await _userApiCalls.DeleteAccount();
            }
            else
            {
                return MobileAppResult<bool>.Fail(_translationService.Translate("NotConnected"));
            }
        }

        /// <summary>
        /// Exceptions are caught and reported with the current user id, so callers never see a
        /// failure and settings stay unchanged if the fetch throws.
        /// </summary>
        public async Task GetRecentData()
        {
            try
            {
                MobileAppResult<RecentUserStatsDto> result = await _userApiCalls.GetRecentUserStats();

                if (result.Data != null)
                {
                    var data = result.Data;

                    foreach (KickSessionDto k in data.PregnancyStats.SelectMany(ps => ps.RecentKickSessions).ToList())
                    {
                        if (k.SessionTime > new DateTime(2021, 7, 9))
                        {
                            k.SessionTime = k.SessionTime;
                        }
                    }

                    // Locally stored sessions with a pregnancy id are dropped and replaced by the
                    // server's sessions from every pregnancy, while sessions with no pregnancy id
                    // are kept. For example, 2 local unlinked sessions plus 3 server sessions
                    // leaves 5.
                    var kickSessions = Application.Settings.KickData.RecentKickSessions.Where(k => k.PregnancyId == null).ToList();
                    kickSessions.AddRange(data.PregnancyStats.SelectMany(ps => ps.RecentKickSessions).ToList());

                    Application.Settings.KickData.ActivePregnancies = data.PregnancyStats;
                    Application.Settings.KickData.RecentKickSessions = kickSessions;
                }
            }
            catch (Exception ex)
            {
                _telemetryService.ReportHandledException(ex, new Dictionary<string, string>() { ["userid"] = Application.Settings.Authentication.CurrentUserId.ToString() });
            }
        }

        /// <summary>
        /// Only Data is returned, so the success flag and any error details in the result are not
        /// passed on to the caller.
        /// </summary>
        public async Task<UserDemographicsDto> GetDemographicsPost()
        {
            var result = await _userApiCalls.GetDemographics();
            return result.Data;
        }
    }
}
