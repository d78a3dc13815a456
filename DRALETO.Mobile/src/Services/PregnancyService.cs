/*
 * Manages pregnancies through the pregnancy API and keeps a local cache of active pregnancy stats
 * in Application.Settings.KickData.ActivePregnancies. Saving, deleting, finishing and reactivating
 * each call the server first and change the cache only when the response reports success.
 * FetchActivePregnancies rebuilds the whole cache by asking for stats on each unfinished
 * pregnancy. GetActivePregnancies, HasActivePregnancy, ShouldFinishPregnancy and
 * GetPregnancyThatNeedFinished read only the cache, so they match the server only after a fetch or
 * a local update. Each cache edit reads the list, changes it and assigns it back to the settings
 * property.
 */
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class PregnancyService
    {
        #region Services

        private readonly AuthService _authService;
        private readonly SettingsService _settingsService;
        private readonly KickSessionService _kickSessionService;
        private readonly NotificationService _notificationService;
        private readonly PregnancyApiCalls _pregnancyApiCalls;

        public PregnancyService(
            AuthService authService,
            SettingsService settingsService,
            KickSessionService kickSessionService,
            NotificationService notificationService,
            PregnancyApiCalls pregnancyApiCalls)
        {
            _authService = authService;
            _settingsService = settingsService;
            _kickSessionService = kickSessionService;
            _notificationService = notificationService;
            _pregnancyApiCalls = pregnancyApiCalls;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when the call is unsuccessful; exceptions are not caught and reach the
        /// caller.
        /// </summary>
        public async Task<IList<PregnancyDto>> GetPregnancies()
        {
            var result = await _pregnancyApiCalls.GetPregnancies();

            if (result.WasSuccessful)
            {
                return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Create or Updates a pregnancy.
        /// </summary>
        public async Task<MobileAppResult<PregnancyStatsDto>> SavePregnancy(int userId, Guid pregnancyId, DateTime dueDate, int selectedBabiesExpecting, IList<BabyDto> babies)
        {
            try
            {
                var pregnancy = new PregnancyDto
                {
                    Id = pregnancyId,
                    UserId = userId,
                    DueDateUtc = dueDate,
                    ExpectedChildren = selectedBabiesExpecting,
                    Babies = babies
                };

                var response = await _pregnancyApiCalls.SavePregnancy(pregnancy);

                if (response.WasSuccessful)
                {
                    // Runs only on success. It puts the returned stats into the cache in place of
                    // any entry with the same pregnancy id.
                    AddToActivePregnancies(response.Data);
                    // Compares with local DateTime.Now, so due-date notifications are regenerated
                    // only for a future due date; a due date of yesterday leaves notifications as
                    // they are.
                    if (dueDate > DateTime.Now)
                    {
                        await _notificationService.RegenNotifications_DueDate(dueDate);
                    }
                }

                return response;
            }
            catch
            {
                // Any exception becomes a generic failure, including one thrown by notification
                // regeneration after the server save has already succeeded.
                return MobileAppResult<PregnancyStatsDto>.Fail();
            }
        }

        /// <summary>
        /// Local cleanup runs only once the server has deleted the pregnancy.
        /// </summary>
        public async Task<MobileAppResult> DeletePregnancy(Guid pregnancyId)
        {
            var response = await _pregnancyApiCalls.DeletePregnancy(pregnancyId);

            if (response.WasSuccessful)
            {
                // The cached stats entry is removed first, then the pregnancy's recent kick
                // sessions. The session cleanup is async void and is not awaited.
                RemoveFromActivePregnancies(pregnancyId);
                RemoveFromRecentKickSessions(pregnancyId);
            }

            return response;
        }

        /// <summary>
        /// As async void, this cannot be awaited, so the cache may still hold the old list when the
        /// call returns.
        /// </summary>
        public async void FetchActivePregnancies()
        {
            var pregnancies = await GetPregnancies();
            if (pregnancies == null)
            {
                // On an unsuccessful fetch the existing cache is left untouched.
                return;
            }

            var pregnancyStats = new List<PregnancyStatsDto>();
            foreach (var pregnancy in pregnancies)
            {
                // Only unfinished pregnancies are cached, and stats are requested one at a time in
                // server order.
                if (pregnancy.FinishedDateUtc == null)
                {
                    var pregnancyStatsDto = await GetPregnancyStats(pregnancy.Id);
                    // A pregnancy whose stats come back with null Data is left out of the cache.
                    if (pregnancyStatsDto.Data != null)
                    {
                        pregnancyStats.Add(pregnancyStatsDto.Data);
                    }
                }
            }

            // The cache is replaced in one assignment only after every stats call has finished.
            Application.Settings.KickData.ActivePregnancies = pregnancyStats;
        }

        public async Task<IList<PregnancyStatsDto>> GetActivePregnancies()
        {
            // Nothing is awaited; the cached list is returned as a completed task.
            return Application.Settings.KickData.ActivePregnancies;
        }

        /// <summary>
        /// Gets the stats for a particular pregnancy
        /// </summary>
        public async Task<MobileAppResult<PregnancyStatsDto>> GetPregnancyStats(Guid pregnancyId)
        {
            return await _pregnancyApiCalls.GetPregnancyStats(pregnancyId);
        }

        public async Task<PregnancyStatsDto> GetPregnancyThatNeedFinished(int? userId)
        {
            // Both a null user id and 0 mean there is no user, and the method returns null.
            if (userId == null || userId == 0)
            {
                return null;
            }

            // Compares date parts: a due date four days from today qualifies, one five days away
            // does not. Overdue pregnancies also match, and the first match in cache order wins.
            return (await GetActivePregnancies())
                .FirstOrDefault(p => p.FinishedDateUtc == null && p.DueDateUtc.Date < DateTime.Today.AddDays(5));
        }

        public async Task<MobileAppResult<RequestedSurveyResponseDto>> FinishPregnancy(Guid pregnancyId)
        {
            // Removed from the cache only once the server has finished it.
            var response = await _pregnancyApiCalls.FinishPregnancy(pregnancyId);

            if (response.WasSuccessful)
            {
                RemoveFromActivePregnancies(pregnancyId);
            }

            return response;
        }

        public bool HasActivePregnancy()
        {
            // Reads only the cache, so it reflects the last fetch or local update.
            return Application.Settings.KickData.ActivePregnancies.Any();
        }

        public async Task<bool> ShouldFinishPregnancy()
        {
            // The prompt is offered once: after ShowedFinishPregnancy sets the flag, this always
            // returns false until settings are reset.
            if (_settingsService.GetHasShownFinishPregnancyPrompt())
            {
                return false;
            }

            // DateTime.Today is midnight, so a pregnancy due today does not count until the next
            // day.
            return (await GetActivePregnancies()).Any(p => p.FinishedDateUtc == null && p.DueDateUtc < DateTime.Today);
        }

        public void ShowedFinishPregnancy()
        {
            _settingsService.SetHasShownFinishPregnancyPrompt();
        }

        /// <summary>
        /// Returns the new stats on success and null otherwise.
        /// </summary>
        public async Task<PregnancyStatsDto> ReactivatePregnancy(Guid pregnancyId)
        {
            var response = await _pregnancyApiCalls.ReactivatePregnancy(pregnancyId);

            if (response.WasSuccessful)
            {
                var activePregnancies = Application.Settings.KickData.ActivePregnancies;
                // The returned stats are appended as they are; this path does not first remove an
                // entry with the same id.
                activePregnancies.Add(response.Data);
                // Assigning the list back runs the settings property setter instead of relying
                // only on in-place mutation.
                Application.Settings.KickData.ActivePregnancies = activePregnancies;

                return response.Data;
            }

            return null;
        }

        private static void RemoveFromActivePregnancies(Guid pregnancyId)
        {
            var activePregnancies = Application.Settings.KickData.ActivePregnancies;
            // Matches on PregnancyId and removes only the first matching entry.
            var pregnancy = activePregnancies.FirstOrDefault(p => p.PregnancyId == pregnancyId);

            if (pregnancy != null)
            {
                activePregnancies.Remove(pregnancy);
                Application.Settings.KickData.ActivePregnancies = activePregnancies;
            }
        }

        /// <summary>
        /// Async void: DeletePregnancy returns before these deletions finish. Each session is
        /// deleted in turn through the kick session service, then dropped from the cached list.
        /// </summary>
        private async void RemoveFromRecentKickSessions(Guid pregnancyId)
        {
            var recentSessions = Application.Settings.KickData.RecentKickSessions;
            // ToList takes a copy, so removing items from recentSessions inside the loop does not
            // change the sequence being enumerated.
            var sessionsToRemove = recentSessions.Where(s => s.PregnancyId != null && s.PregnancyId == pregnancyId).ToList();

            foreach (var kickSession in sessionsToRemove)
            {
                await _kickSessionService.DeleteKickSession(kickSession);
                recentSessions.Remove(kickSession);
            }

            Application.Settings.KickData.RecentKickSessions = recentSessions;
        }

        private static void AddToActivePregnancies(PregnancyStatsDto pregnancy)
        {
            // A null stats result is ignored; a saved pregnancy replaces its earlier entry.
            if (pregnancy != null)
            {
                RemoveFromActivePregnancies(pregnancy.PregnancyId);
                var activePregnancies = Application.Settings.KickData.ActivePregnancies;
                // The new or updated entry goes to the end of the list, so cache order follows the
                // order of saves.
                activePregnancies.Add(pregnancy);
                Application.Settings.KickData.ActivePregnancies = activePregnancies;
            }
        }

        #endregion
    }
}
