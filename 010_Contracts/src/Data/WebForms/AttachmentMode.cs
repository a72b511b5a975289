/*
 * Byte-backed attachment mode with display names: files kept individually (0) or zipped together
 * (1).
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    [DataContract]
    public enum AttachmentMode : Byte
    {
        [EnumMember]
        [Display(Name = "Individual Files")]
        IndividualFiles = 0,
        [EnumMember]
        [Display(Name = "Zipped")]
        Zipped = 1
    }
}
