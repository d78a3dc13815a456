/*
 * Data contract for a password recovery record. It holds the record's key, a site and a tenant id,
 * a DELETED marker stored as an int, an expiry time, a phone number, a mail address, a user id,
 * and created and modified audit stamps. Data annotations mark the primary key and the maximum
 * string lengths that validation checks. Every DataMember entry is optional and repeats its
 * property's name. SQLiteLocalStorage passes these objects to BO.AUTH_RECOVER_PASSWORD to save,
 * load and delete them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using DRALETO.DTO;
using DRALETO.DTO.Extensions;

namespace DRALETO.DTO
{
    /// <summary>
    /// AUTH_RECOVER_PASSWORD data contract
    /// </summary>
    /// <remarks>
    /// Generated At: 07/16/2022 20:33:51
    /// </remarks>
    [Serializable]
    public class AUTH_RECOVER_PASSWORD
    {
        #region Fields

        /// <summary>
        /// Key marks this id as the record's identity. SaveAUTH_RECOVER_PASSWORD writes the id
        /// returned by the store back into it, and DeleteAUTH_RECOVER_PASSWORD deletes by this
        /// value alone.
        /// </summary>
        [Key]
        [DataMember(IsRequired = false, Name = "RECOVERPASS_ID")]
        public long RECOVERPASS_ID { get; set; }

        /// <summary>
        /// Nullable, unlike TENANT_ID, so a record can exist without a site.
        /// </summary>
        [DataMember(IsRequired = false, Name = "SITE_ID")]
        public long? SITE_ID { get; set; }

        [DataMember(IsRequired = false, Name = "TENANT_ID")]
        public long TENANT_ID { get; set; }

        [DataMember(IsRequired = false, Name = "DELETED")]
        public int DELETED { get; set; }

        /// <summary>
        /// Nullable, so a record can carry no expiry time at all.
        /// </summary>
        [DataMember(IsRequired = false, Name = "EXPIRY_DT")]
        public DateTime? EXPIRY_DT { get; set; }

        /// <summary>
        /// Validation rejects numbers longer than 20 characters. A null value passes, since
        /// StringLength accepts null.
        /// </summary>
        [DataMember(IsRequired = false, Name = "M_PHONE_NO")]
        [StringLength(20, ErrorMessage = "M_PHONE_NO cannot be longer than 20 characters.")]
        public string M_PHONE_NO { get; set; }

        [DataMember(IsRequired = false, Name = "M_MAIL")]
        [StringLength(250, ErrorMessage = "M_MAIL cannot be longer than 250 characters.")]
        public string M_MAIL { get; set; }

        [DataMember(IsRequired = false, Name = "M_USER_ID")]
        public long M_USER_ID { get; set; }

        /// <summary>
        /// The audit times are nullable. The two audit name fields share the same 250-character
        /// limit as M_MAIL.
        /// </summary>
        [DataMember(IsRequired = false, Name = "CreatedDt")]
        public DateTime? CreatedDt { get; set; }

        [DataMember(IsRequired = false, Name = "CreatedBy")]
        [StringLength(250, ErrorMessage = "CreatedBy cannot be longer than 250 characters.")]
        public string CreatedBy { get; set; }

        [DataMember(IsRequired = false, Name = "ModifiedDt")]
        public DateTime? ModifiedDt { get; set; }

        [DataMember(IsRequired = false, Name = "ModifiedBy")]
        [StringLength(250, ErrorMessage = "ModifiedBy cannot be longer than 250 characters.")]
        public string ModifiedBy { get; set; }

        #endregion
    }
}
