/*
 * Built-in report kinds, serialized by name, each with Description display text.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum SimpleReportType
    {
        /// <summary>
        /// FolderFileList shows as Folder Listing and SearchFileList as File Search Results.
        /// </summary>
        [EnumMember][Description("Folder Listing")]FolderFileList,
        [EnumMember][Description("File Search Results")]SearchFileList,
        [EnumMember][Description("Task List")]TaskList,
        [EnumMember][Description("File Details")]FileDetails,
        [EnumMember][Description("Task Details")]TaskDetails,
        [EnumMember][Description("oblazo Model Project Details")]TDProject,
        /// <summary>
        /// Display text differs from some names: IssuedFileRegistry shows as Transmittal Registry,
        /// Project as Job, and SearchProjectList as Job List.
        /// </summary>
        [EnumMember][Description("Transmittal Registry")]IssuedFileRegistry,
        [EnumMember][Description("Job")]Project,
        [EnumMember][Description("Contact")]Contact,
        [EnumMember][Description("Company")]Company,
        [EnumMember][Description("Job List")]SearchProjectList
    }
}
