/*
 * Events a user can be notified about, concerning files, folders, projects, TDModel items, to-dos,
 * tasks, managed folders and issue tickets. Values are implicit and follow declaration order, from
 * FileCheckIn at 0 to IssueTicketChanged at 35, and each member carries EnumMember so
 * data-contract serialization includes it. Because each numeric value depends on position, new
 * members belong at the end.
 */
using System.Runtime.Serialization;
using System.Reflection;


namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public enum UserNotificationEventType
    {
        [EnumMember]
        FileCheckIn,
        [EnumMember]
        FileCheckOut,
        [EnumMember]
        FileNoteAdded,
        [EnumMember]
        FileMoved,
        [EnumMember]
        FileDeleted,
        [EnumMember]
        FolderFileAdded,
        [EnumMember]
        FolderNoteAdded,
        [EnumMember]
        FolderAttributeChanged,
        [EnumMember]
        FolderSubFolderCreated,
        [EnumMember]
        FolderRenamed,
        [EnumMember]
        FolderAnyFileCheckedIn,
        [EnumMember]
        FolderAnyFileCheckedOut,
        [EnumMember]
        ProjectSubProjectedCreated,
        [EnumMember]
        ProjectRootFolderCreated,
        [EnumMember]
        ProjectAnyFileAdded,
        [EnumMember]
        ProjectAnyFileCheckedOut,
        [EnumMember]
        ProjectAnyFileCheckedIn,
        [EnumMember]
        ProjectAnyFileDeleted,
        [EnumMember]
        ProjectAnyFolderCreated,
        [EnumMember]
        ProjectToDoAdded,
        [EnumMember]
        ProjectToDoChanged,
        [EnumMember]
        ProjectTDModelCreated,
        [EnumMember]
        ProjectNoteAdded,
        [EnumMember]
        TDModelCheckedOut,
        [EnumMember]
        TDModelCheckedIn,
        [EnumMember]
        ToDoUpdated,
        [EnumMember]
        ToDoDeleted,
        [EnumMember]
        ToDoClosed,
        [EnumMember]
        TDModelNoteAdded,
        [EnumMember]
        TaskNoteAdded,
        [EnumMember]
        ManagedFolderCheckedOut,
        [EnumMember]
        ManagedFolderCheckedIn,
        [EnumMember]
        TDProjectCreated,
        /// <summary>
        /// These two note events sit at 33 and 34, apart from the other folder and project events.
        /// </summary>
        [EnumMember]
        FolderAnyFileNoteAdded,
        [EnumMember]
        ProjectAnyFileNoteAdded,
        [EnumMember]
        IssueTicketChanged
    }
}
