/*
 * Int16-backed form access mode with display names: Authorised is 0, Anonymous is 1.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    public enum FormAuthorisationMode : Int16
    {
        [EnumMember]
        [Display(Name = "Authorised")]
        Authorised = 0,
        [EnumMember]
        [Display(Name = "Anonymous")]
        Anonymous = 1
    }
}
