/*
 * Email template kinds, each with a Display name and description for showing to users, and
 * serialized by member name.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum OutlookTemplateType
    {
        [EnumMember][Display(Name = "Email Contact", Description = "Email Contact from the Contact Editor / Viewer")]
        EmailContact,
        [EnumMember][Display(Name = "Email Team", Description = "Email Team")]
        EmailTeam,
        /// <summary>
        /// EmailIssue is shown as Transmittal Files, so its display name does not follow its member
        /// name.
        /// </summary>
        [EnumMember][Display(Name = "Transmittal Files", Description = "Manual Transmittal via Outlook")]
        EmailIssue,
        [EnumMember][Display(Name = "Email File Link", Description = "Send file links via Outlook")]
        EmailLink,
        [EnumMember][Display(Name = "Send To Email Recipient", Description = "Send To email recipient")]
        EmailSendTo,
        [EnumMember][Display(Name = "Email Published Files", Description = "Send published files link via Outlook")]
        EmailPublishedFiles,
        /// <summary>
        /// EmailIssuedPublishedFiles differs from EmailPublishedFiles by applying to a
        /// transmittal's published files, per their descriptions.
        /// </summary>
        [EnumMember][Display(Name = "Email Transmitted Published Files", Description = "Send published files link for a transmittal via Outlook")]
        EmailIssuedPublishedFiles,
        /// <summary>
        /// NewOutlookEmails holds templates for composing new emails; the trailing comma lets
        /// members be appended.
        /// </summary>
        [EnumMember][Display(Name = "New Outlook Emails", Description = "Email templates to use when composing new emails")]
        NewOutlookEmails,
    }
}
