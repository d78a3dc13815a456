/*
 * Looks up daily messages for a language and stores new ones through the base repository. Each
 * lookup loads every non-deleted message into memory and filters it with LINQ. A message is pinned
 * to a calendar date, pinned to a number of days before a due date, or carries neither and can be
 * picked at random. Saving turns DTOs into DailyMessage objects and uses the batch Save.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRALETO.Mobile.Database.Repositories
{
    public class DailyMessageRepository : BaseRepository<DailyMessage>
    {
        public DailyMessageRepository() : base()
        {
        }
        public async Task<DailyMessage> GetDailyMessage(string language, int dailyMessageOrderNumber)
        {
            return (await Retreive(false)).FirstOrDefault(dm => dm.OrderNumber == dailyMessageOrderNumber && dm.Language == language);
        }
        public async Task<DailyMessage> GetDailyMessageForDate(string language, DateTime date)
        {
            // Exact DateTime equality, so a date with a time of day does not match a message
            // stored for midnight; a null ShowOnDate compares as DateTime.MinValue.
            return (await Retreive(false)).FirstOrDefault(m => m.ShowOnDate.GetValueOrDefault() == date && m.Language == language);
        }

        public async Task<DailyMessage> GetDailyMessageForDueDate(string language, DateTime date, DateTime dueDate)
        {
            var dailyMessages = await Retreive(false);
            // Days keeps only whole days: due 10 March with date 3 March gives 7, 6.5 days gives
            // 6, and dates after the due date give negatives.
            var daysUntilDue = (dueDate - date).Days;
            return dailyMessages.FirstOrDefault(m => m.ShowOnDaysUntilDueDate.GetValueOrDefault() == daysUntilDue && m.Language == language);
        }

        public async Task<DailyMessage> GetRandomDailyMessage(string language)
        {
            var dailyMessages = await GetRandomDailyMessages(language);
            var random = new Random();
            // Next excludes its upper bound, so the index runs from 0 to Count-1; an empty list
            // gives null.
            if (dailyMessages.Count() > 0) return dailyMessages[random.Next(0, dailyMessages.Count())];
            return null;
        }

        public async Task<IList<DailyMessage>> GetRandomDailyMessages(string language)
        {
            IList<DailyMessage> dailyMessages = await Retreive(false);
            return dailyMessages.Where(m => !m.ShowOnDate.HasValue && !m.ShowOnDaysUntilDueDate.HasValue && m.Language == language).ToList();
        }

        public async Task<IList<DailyMessage>> SaveDailyMessages(IList<DailyMessageDto> dailyMessageDtos)
        {
            var dailyMessages = dailyMessageDtos.Select(dm => new DailyMessage(dm));

            return await Save(dailyMessages);
        }

        public Task<IList<DailyMessage>> GetAllDailyMessages()
        {
            // Includes soft-deleted messages, unlike the lookups above.
            return Retreive(true);
        }
    }
}
