using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Describes what happened to a versioned file
    /// </summary>
    [DataContract]
    public enum ChangeDescriptionType
    {
        /// <summary>
        /// A file has been added
        /// </summary>
        [EnumMember]
        FileAdded,
        /// <summary>
        /// a file has been changed
        /// </summary>
        [EnumMember]
        FileChanged,
        /// <summary>
        /// a task item has been changed
        /// </summary>
        [EnumMember]
        TaskItemChanged,
        /// <summary>
        /// a folder has changed
        /// </summary>
        [EnumMember]
        FolderChanged,
        /// <summary>
        /// TD project changes
        /// </summary>
        [EnumMember]
        TDModelProjectChanged
    }
}
