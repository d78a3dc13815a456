/*
 * Shared base for SQLite-stored records: a Guid primary key plus insert, update and soft-delete
 * audit fields, filled either fresh or from a transfer object.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;
using SQLite;

namespace DRALETO.Mobile.Database.Objects
{
    public abstract class BaseDbObject
    {
        /// <summary>
        /// New records get a freshly generated Id.
        /// </summary>
        public BaseDbObject()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Does not run the parameterless constructor, so no Id is generated here; with a null DTO
        /// every field keeps its default.
        /// </summary>
        public BaseDbObject(BaseDbObjectDto obj)
        {
            if (obj != null)
            {
                Id = obj.Id;
                InsertDateUtc = obj.InsertDateUtc;
                UpdateDateUtc = obj.UpdateDateUtc;
                UpdateUserId = obj.UpdateUserId;
                UpdateDeviceId = obj.UpdateDeviceId;
                DeletedDateUtc = obj.DeleteDateUtc;
            }
        }

        [PrimaryKey]
        public Guid Id { get; set; }

        public DateTime InsertDateUtc { get; set; }

        public DateTime UpdateDateUtc { get; set; }

        public int UpdateUserId { get; set; }

        public string UpdateDeviceId { get; set; }

        public DateTime? DeletedDateUtc { get; set; }

    }

}
