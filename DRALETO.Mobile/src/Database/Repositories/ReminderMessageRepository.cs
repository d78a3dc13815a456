using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Repositories
{
    /// <summary>
    /// Reminder texts, one set for each language.
    /// </summary>
    public class ReminderMessageRepository : BaseRepository<ReminderMessage>
    {

        /// <summary>
        ///     The only time ReminderMessage objects are stored is when downloading data
        ///     from was.  So we will always delete the table for this iterative object and
        ///     replace with the latest from was
        /// </summary>
        public async Task<IList<ReminderMessage>> SaveReminderMessages(IList<ReminderMessagesDto> dtos)
        {
            // The whole table is replaced on every download, so rows missing from the new set are
            // dropped.
            await DeleteAll(true);            
            return await Save(dtos.Select(rm => new ReminderMessage(rm)));
        }

        public async Task<IList<ReminderMessage>> GetAllReminderMessagesForLanguage(string language)
        {
            return await Query(false).Where(x => x.Language == language).ToListAsync();
        }
        /// <summary>
        /// Throws when no message exists for the language, since Next(0) returns 0 and indexing an
        /// empty list fails.
        /// </summary>
        public async Task<ReminderMessage> GetRandomReminderMessageForLanguage(string language)
        {
            var rnd = new Random();
            var msgs = await Query(false).Where(x => x.Language == language).ToListAsync();
            return msgs[rnd.Next(msgs.Count)];
        }

        public async Task<ReminderMessage> GetRandomReminderMessage()
        {
            var rnd = new Random();
            var msgs = await Query(false).ToListAsync();
            return msgs[rnd.Next(msgs.Count)];
        }

        public async Task<IList<ReminderMessage>> GetAllReminderMessages()
        {
            return await Retreive(false);
        }
    }
}
