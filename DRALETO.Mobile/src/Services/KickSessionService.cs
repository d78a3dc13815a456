using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    /// <summary>
    /// Saves, lists and deletes kick sessions on the server and keeps
    /// Application.Settings.KickData.RecentKickSessions in step. A session without a pregnancy, or
    /// one saved while signed out or offline, stays in that list until it can be sent.
    /// </summary>
    public class KickSessionService
    {
        #region Services

        private readonly KickSessionApiCalls _kickSessionApiCalls;
        private readonly PregnancyApiCalls _pregnancyApiCalls;
        private readonly NotificationService _notificationService;
        private readonly IWatchAppService _watchAppService;
        private readonly TelemetryService _telemetryService;

        public KickSessionService(KickSessionApiCalls kickSessionApiCalls, PregnancyApiCalls pregnancyApiCalls, NotificationService notificationService, IWatchAppService watchAppService, TelemetryService telemetryService)
        {
            _kickSessionApiCalls = kickSessionApiCalls;
            _pregnancyApiCalls = pregnancyApiCalls;
            _notificationService = notificationService;
            _watchAppService = watchAppService;
            _telemetryService = telemetryService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends the cached sessions that belong to a pregnancy and replaces them with the server's
        /// copies. Errors are reported, never thrown.
        /// </summary>
        public async Task SyncKickSessions()
        {
            try
            {
                var sessions = Application.Settings.KickData.RecentKickSessions.Where(s => s.PregnancyId != null).ToList();
                if (!sessions.Any() || !CrossConnectivity.Current.IsConnected)
                {
                    return;
                }

                var result = await _kickSessionApiCalls.SyncKickSessions(sessions);
                if (result.WasSuccessful && result.Data != null)
                {
                    Application.Settings.KickData.RecentKickSessions =
                        Application.Settings.KickData.RecentKickSessions.Where(s => s.PregnancyId == null).Concat(result.Data).ToList();
                }
            }
            catch (Exception e)
            {
                _telemetryService.ReportHandledException(e);
            }
        }

        /// <summary>
        /// Stores the session in the recent list, replacing an earlier copy, and with sendNow sends it
        /// to the server when it can, then refreshes its pregnancy's averages. Every save restarts the
        /// no-count reminders.
        /// </summary>
        public async Task<MobileAppResult<KickSessionDto>> SaveKickSession(KickSessionDto kickSession, bool sendNow)
        {
            if (kickSession.Id == Guid.Empty)
            {
                kickSession.Id = Guid.NewGuid();
            }

            var result = MobileAppResult<KickSessionDto>.Fail();
            try
            {
                if (sendNow && CanSend(kickSession))
                {
                    result = await _kickSessionApiCalls.SaveKickSession(kickSession);
                }
                var stats = result.WasSuccessful ? await _pregnancyApiCalls.GetPregnancyStats(kickSession.PregnancyId.Value) : null;
                if (stats?.WasSuccessful == true)
                {
                    Application.Settings.KickData.ActivePregnancies = Application.Settings.KickData.ActivePregnancies.Select(p => p.PregnancyId == stats.Data.PregnancyId ? stats.Data : p).ToList();
                }
            }
            catch (Exception e)
            {
                _telemetryService.ReportHandledException(e);
            }

            var saved = result.WasSuccessful && result.Data != null ? result.Data : kickSession;
            var sessions = Application.Settings.KickData.RecentKickSessions.Where(s => s.Id != saved.Id).ToList();
            sessions.Add(saved);
            Application.Settings.KickData.RecentKickSessions = sessions;

            await _notificationService.RegenNotifications_ForgettingToCount();
            _watchAppService.UpdateKickSession();

            return result.WasSuccessful ? result : MobileAppResult<KickSessionDto>.Success(saved);
        }

        /// <summary>
        /// Deletes the session on the server when it can, and always from the recent list.
        /// </summary>
        public async Task<MobileAppResult> DeleteKickSession(KickSessionDto kickSession)
        {
            var result = MobileAppResult.Fail();
            try
            {
                if (CanSend(kickSession))
                {
                    result = await _kickSessionApiCalls.DeleteKickSession(kickSession.Id);
                }
            }
            catch (Exception e)
            {
                _telemetryService.ReportHandledException(e);
            }

            Application.Settings.KickData.RecentKickSessions =
                Application.Settings.KickData.RecentKickSessions.Where(s => s.Id != kickSession.Id).ToList();
            _watchAppService.UpdateKickSession();

            return result;
        }

        /// <summary>
        /// A page of a pregnancy's sessions, newest first, after the loaded ones (-1 or 0 means none
        /// loaded). With 0 every session is returned. Offline, the cached sessions are used.
        /// </summary>
        public async Task<KickSessionsResponseDto> GetKickSessions(Guid pregnancyId, int loaded)
        {
            var skip = Math.Max(loaded, 0);
            try
            {
                var result = await _kickSessionApiCalls.GetKickSessions(pregnancyId, skip);
                while (loaded == 0 && result.WasSuccessful && result.Data.KickSessions.Count < result.Data.TotalNumberOfSessions)
                {
                    var next = await _kickSessionApiCalls.GetKickSessions(pregnancyId, result.Data.KickSessions.Count);
                    if (!next.WasSuccessful || !next.Data.KickSessions.Any())
                    {
                        break;
                    }
                    result.Data.KickSessions = result.Data.KickSessions.Concat(next.Data.KickSessions).ToList();
                }

                if (result.WasSuccessful)
                {
                    return result.Data;
                }
            }
            catch (Exception e)
            {
                _telemetryService.ReportHandledException(e);
            }

            var cached = GetRecentSessions(pregnancyId);
            return new KickSessionsResponseDto { TotalNumberOfSessions = cached.Count, KickSessions = cached.Skip(skip).ToList() };
        }

        /// <summary>
        /// The cached sessions of a pregnancy (null: those without one), newest first.
        /// </summary>
        public IList<KickSessionDto> GetRecentSessions(Guid? pregnancyId)
        {
            return Application.Settings.KickData.RecentKickSessions.Where(s => s.PregnancyId == pregnancyId).OrderByDescending(s => s.SessionTime).ToList();
        }

        /// <summary>
        /// Average time to count the kicks, in ticks: the pregnancy's figure from the server, or the
        /// average of the cached sessions.
        /// </summary>
        public long GetAverageTimeCountScreen(Guid? pregnancyId, int babyIndex)
        {
            return (long)(GetBabyStats(pregnancyId, babyIndex)?.AverageKickSessionLength
                ?? Average(GetBabyKicks(pregnancyId, babyIndex).Select(k => (double)k.TotalTime().Ticks)));
        }

        public double GetAverageMovementStrengthCountScreen(Guid? pregnancyId, int babyIndex)
        {
            return GetBabyStats(pregnancyId, babyIndex)?.AverageMovementStrength
                ?? Average(GetBabyKicks(pregnancyId, babyIndex).Select(k => (double)k.Strength));
        }

        private static bool CanSend(KickSessionDto kickSession)
        {
            return kickSession.PregnancyId != null && Application.Settings.Authentication.CurrentUserId != int.MinValue && CrossConnectivity.Current.IsConnected;
        }

        private static BabyStatsDto GetBabyStats(Guid? pregnancyId, int babyIndex)
        {
            return Application.Settings.KickData.ActivePregnancies.FirstOrDefault(p => p.PregnancyId == pregnancyId)?.BabyStats?.FirstOrDefault(b => b.Index == babyIndex);
        }

        private IEnumerable<BabyKicksDto> GetBabyKicks(Guid? pregnancyId, int babyIndex)
        {
            return GetRecentSessions(pregnancyId).SelectMany(s => s.BabyKicks.Where(k => k.BabyIndex == babyIndex));
        }

        private static double Average(IEnumerable<double> values)
        {
            return values.Any() ? values.Average() : 0;
        }

        #endregion
    }
}
