/*
 * Stored reminder title and message text in one language; the DTO constructor copies these three
 * fields plus the base audit fields.
 */
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.Mobile.Database.Objects
{
    public class ReminderMessage : BaseDbObject
    {
        public ReminderMessage()
        {

        }

        public ReminderMessage(ReminderMessagesDto obj) : base(obj)
        {
            Message = obj.Message;
            Language = obj.Language;
            Title = obj.Title;
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Language { get; set; }
    }
}
