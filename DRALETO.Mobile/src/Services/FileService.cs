/*
 * Builds the kick-session export. It fetches all sessions of the pregnancy through
 * KickSessionService, turns each baby into a sheet of rows, and lets CsvUtility write the files.
 */
using DRALETO.DTO;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Services
{
    public class FileService
    {
        private readonly KickSessionService _kickSessionService;
        private readonly TranslationService _translationService;
        private readonly CsvUtility _csvUtility;

        public FileService(KickSessionService kickSessionService, TranslationService translationService, CsvUtility csvUtility)
        {
            _kickSessionService = kickSessionService;
            _translationService = translationService;
            _csvUtility = csvUtility;
        }

        /// <summary>
        /// Writes every session of the pregnancy to CSV files in the cache folder, one per baby
        /// with its sessions oldest first, and returns their paths.
        /// </summary>
        public async Task<IList<string>> CreateKickSessionExcel(PregnancyStatsDto pregnancyStats)
        {
            // A loaded count of 0 makes GetKickSessions keep paging until it has every session, or
            // fall back to the cached ones when the server fails.
            var sessions = (await _kickSessionService.GetKickSessions(pregnancyStats.PregnancyId, 0)).KickSessions.OrderBy(s => s.SessionTime).ToList();
            // Translated once and shared by every sheet; their order must match the five cells
            // built for each row below.
            var headers = new[] { "Date", "Time", "TotalTime", "MovementStrength", "Notes" }.Select(h => _translationService.Translate(h)).ToList();

            // A session adds a row to a baby's sheet for each of its kick entries with that baby's
            // index, so a session with no entry for a baby is absent from that sheet. Session
            // times are converted to local time before formatting.
            return _csvUtility.GenerateCsvFiles(new CsvDocumentData
            {
                FileName = "KickSessions.csv",
                Sheets = pregnancyStats.BabyStats.OrderBy(b => b.Index).Select(baby => new CsvSheetData
                {
                    SheetTitle = baby.BabyName,
                    SheetHeaders = headers,
                    SheetRows = sessions.SelectMany(s => s.BabyKicks.Where(k => k.BabyIndex == baby.Index).Select(k => new[]
                    {
                        s.SessionTime.ToLocalTime().ToShortDateString(),
                        s.SessionTime.ToLocalTime().ToShortTimeString(),
                        k.TotalTime().ToFormatedTime(),
                        k.Strength.ToString(),
                        s.Notes
                    })).ToList()
                }).ToList()
            });
        }
    }
}
