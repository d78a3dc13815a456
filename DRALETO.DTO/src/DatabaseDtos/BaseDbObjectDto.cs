using System;

namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// Fields every stored record carries: its key, when it was written, by whom and from which device, and when it was deleted.
    /// </summary>
    public class BaseDbObjectDto
    {
        public Guid Id { get; set; }
        public DateTime InsertDateUtc { get; set; }
        public DateTime UpdateDateUtc { get; set; }
        public int UpdateUserId { get; set; }
        public string UpdateDeviceId { get; set; }
        public DateTime? DeleteDateUtc { get; set; }
    }
}
