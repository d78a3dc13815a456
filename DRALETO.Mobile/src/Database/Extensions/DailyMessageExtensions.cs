/*
 * Turns a locally stored daily message into a DailyMessageDto by copying its fields across, the
 * reverse of the DailyMessage constructor that builds a row from a dto.
 */
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.Mobile.Database.Extensions
{
    public static class DailyMessageExtensions
    {
        /// <summary>
        /// LearnMoreUrl goes out as ActionUrl. Language is not mapped here.
        /// </summary>
        public static DailyMessageDto GetDto(this Objects.DailyMessage dailyMessage)
        {
            // Id, the insert, update and delete dates, and the update user and device ids are not
            // declared in DailyMessage, so they come from its base object; DeletedDateUtc goes out
            // under the dto's name DeleteDateUtc.
            return new DailyMessageDto
            {
                ActionText = dailyMessage.ActionText,
                ActionUrl = dailyMessage.LearnMoreUrl,
                Id = dailyMessage.Id,
                DailyMessageType = dailyMessage.DailyMessageType,
                DeleteDateUtc = dailyMessage.DeletedDateUtc,
                ImageUrl = dailyMessage.ImageUrl,
                InsertDateUtc = dailyMessage.InsertDateUtc,
                IsOpenBabySaves = dailyMessage.IsOpenBabySaves,
                IsSocialShare = dailyMessage.IsSocialShare,
                IsRateApp = dailyMessage.IsRateApp,
                Message = dailyMessage.Message,
                OrderNumber = dailyMessage.OrderNumber,
                ShortMessage = dailyMessage.ShortMessage,
                ShowOnDate = dailyMessage.ShowOnDate,
                ShowOnDaysUntilDueDate = dailyMessage.ShowOnDaysUntilDueDate,
                Title = dailyMessage.Title,
                UpdateDateUtc = dailyMessage.UpdateDateUtc,
                UpdateDeviceId = dailyMessage.UpdateDeviceId,
                UpdateUserId = dailyMessage.UpdateUserId
        };
        }
    }
}
