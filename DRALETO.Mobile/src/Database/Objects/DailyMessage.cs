/*
 * Stored daily message with its display text, image and action links, scheduling by date or by
 * days until the due date, flags for special actions, an order number and a language.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.Mobile.Database.Objects
{
    public class DailyMessage : BaseDbObject
    {
        /// <summary>
        /// Used when a row is created without a DTO; the base constructor still gives it a new Id.
        /// </summary>
        public DailyMessage()
        {

        }

        /// <summary>
        /// Base fields come from the DTO through BaseDbObject. The DTO's ActionUrl is kept as
        /// LearnMoreUrl, and every other field is copied under the same name.
        /// </summary>
        public DailyMessage(DailyMessageDto obj) : base(obj)
        {
            Title = obj.Title;
            ShortMessage = obj.ShortMessage;
            Message = obj.Message;
            ActionText = obj.ActionText;
            ImageUrl = obj.ImageUrl;
            ShowOnDate = obj.ShowOnDate;
            ShowOnDaysUntilDueDate = obj.ShowOnDaysUntilDueDate;
            LearnMoreUrl = obj.ActionUrl;
            DailyMessageType = obj.DailyMessageType;
            IsSocialShare = obj.IsSocialShare;
            IsRateApp = obj.IsRateApp;
            OrderNumber = obj.OrderNumber;
            IsOpenBabySaves = obj.IsOpenBabySaves;
            Language = obj.Language;
        }

        public string Title { get; set; }

        public string ShortMessage { get; set; }

        public string Message { get; set; }

        public string ActionText { get; set; }

        public string ImageUrl { get; set; }    

        public DateTime? ShowOnDate { get; set; }

        public int? ShowOnDaysUntilDueDate { get; set; }

        public string LearnMoreUrl { get; set; }

        public string DailyMessageType { get; set; }

        public bool IsSocialShare { get; set; }

        public bool IsOpenBabySaves { get; set; }

        public bool IsRateApp { get; set; }

        public int OrderNumber { get; set; }

        public string Language { get; set; }
    }

}
