/*
 * Transmittal action kinds with display names from Display attributes; None shows as Manual and
 * OutlookPublish as Outlook Publish, while the others show as their own names.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum IssueActionType
    {
        [EnumMember][Display(Name="Manual")]None,

        [EnumMember][Display(Name="Email")]Email,

        [EnumMember][Display(Name="Publish")]Publish,

        [EnumMember][Display(Name="Outlook")]Outlook,

        [EnumMember][Display(Name="Outlook Publish")]OutlookPublish,

        [EnumMember][Display(Name="Internal")]Internal
    }
}
