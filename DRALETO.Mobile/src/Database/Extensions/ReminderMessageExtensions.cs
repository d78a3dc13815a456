/*
 * Converts a stored reminder message back into its transfer object, copying the text fields and
 * the base record's audit fields.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Database.Objects;

namespace DRALETO.Mobile.Database.Extensions
{
    public static class ReminderMessageExtensions
    {
        public static ReminderMessagesDto GetDto(this ReminderMessage obj)
        {
            // The entity's DeletedDateUtc maps to the DTO's DeleteDateUtc.
            return new ReminderMessagesDto
            {
                Language = obj.Language,
                Message = obj.Message,
                Title = obj.Title,
                Id = obj.Id,
                DeleteDateUtc = obj.DeletedDateUtc,
                InsertDateUtc = obj.InsertDateUtc,
                UpdateDateUtc = obj.UpdateDateUtc,
                UpdateDeviceId = obj.UpdateDeviceId,
                UpdateUserId = obj.UpdateUserId

            };
        }
    }

}
