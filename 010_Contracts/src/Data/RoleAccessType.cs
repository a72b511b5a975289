/*
 * Access rights as bit flags: each named right is one power of two from 1 up to 536870912 (2^29),
 * rights combine with bitwise OR, and None is 0. Description attributes give the display text.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Flags]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum RoleAccessType
    {
        [EnumMember]None = 0,
        /// <summary>
        /// Display text may differ from the name: List shows as View, and CreateProjects shows as
        /// Create Jobs.
        /// </summary>
        [EnumMember][Description("View")]List = 1,
        [EnumMember][Description("Read")]Read = 2,
        /// <summary>
        /// Example: Read | Write is 2 + 4 = 6, and (value &amp; Write) != 0 tests for the write
        /// right.
        /// </summary>
        [EnumMember][Description("Write")]Write = 4,
        [EnumMember][Description("Report")]Report = 8,
        [EnumMember][Description("Create Folders")]CreateFolders = 16,
        [EnumMember][Description("Create Files")]CreateFiles = 32,
        [EnumMember][Description("Create Jobs")]CreateProjects = 64,
        [EnumMember][Description("Leave Notes")]CanLeaveNotes = 128,
        [EnumMember][Description("Update Attributes")]CanUpdateAttributes = 256,
        [EnumMember][Description("Create oblazo Model Projects")]CreateTDProjects = 512,
        /// <summary>
        /// Admin is the single bit 1024, not a union of other rights, so holding Admin sets no
        /// other bit.
        /// </summary>
        [EnumMember][Description("Admin")]Admin = 1024,
        [EnumMember][Description("Unlink")]CanUnlink = 2048,
        [EnumMember][Description("Publish files")]CanPublish = 4096,
        [EnumMember][Description("Create tasks")]CreateTasks = 8192,
        [EnumMember][Description("Assign tasks to others")]AssignTasks = 16384,
        [EnumMember][Description("Edit others' tasks")]EditTasks = 32768,
        [EnumMember][Description("Delete others' tasks")]DeleteTasks = 65536,
        [EnumMember][Description("Can view oblazo Model projects")]ViewTDProjects = 131072,
        [EnumMember][Description("Can directly open oblazo Model Projects")]OpenTDProjects = 262144,
        [EnumMember][Description("Can share from oblazo Model Projects")]ShareTDProjects = 524288,
        [EnumMember][Description("Can manage teams")]CanManageTeams = 1048576,
        [EnumMember][Description("Can create a web file drop")]CanCreateWebDrop = 2097152,
        [EnumMember][Description("Can create a new transmittal set")]CanCreateIssueSet = 4194304,
        [EnumMember][Description("Can modify an existing transmittal set")]CanModifyIssueSet = 8388608,
        [EnumMember][Description("Can transmit an existing transmittal set")]CanIssueIssueSet = 16777216,
        [EnumMember][Description("Can read forums and categories")] CanReadForum = 33554432,
        [EnumMember][Description("Can write to forums and categories")] CanWriteForum = 67108864,
        [EnumMember][Description("Can moderate forums and categories")] CanModerateForum = 134217728,
        [EnumMember][Description("Can view issue tickets")] CanViewIssueTickets = 268435456,
        /// <summary>
        /// 2^29 is the highest bit used; bits 30 and 31 of the int remain free, and 2^31 would be
        /// negative, so the next right fits at 1073741824.
        /// </summary>
        [EnumMember][Description("Can edit issue tickets")] CanEditIssueTickets = 536870912
    }
}
