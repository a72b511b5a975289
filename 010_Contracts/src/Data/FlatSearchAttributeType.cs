using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// a type of flat attribute
    /// </summary>
    [DataContract]
    public enum FlatSearchAttributeType
    {
        /// <summary>
        /// a file name
        /// </summary>
        [EnumMember]
        FileName,
        /// <summary>
        /// a file contains something that should be present
        /// </summary>
        [EnumMember]
        FileContents,
        /// <summary>
        /// a file creation date bounds
        /// </summary>
        [EnumMember]
        FileCreatedOn,
        /// <summary>
        /// Values here are implicit by position, so inserting a member before the end changes the
        /// number of every later one, for example Attribute, and breaks stored values.
        /// </summary>
        [EnumMember]
        FileLastChangedOn,
        /// <summary>
        /// Kept directly after FileLastChangedOn so the positional numbers stay stable.
        /// </summary>
        [EnumMember]
        FileLastChangedBy,
        /// <summary>
        /// a project name
        /// </summary>
        [EnumMember]
        ProjectName,
        /// <summary>
        /// a project creation date
        /// </summary>
        [EnumMember]
        ProjectCreatedOn,
        /// <summary>
        /// the person who created the project
        /// </summary>
        [EnumMember]
        ProjectCreatedBy,
        /// <summary>
        /// the project category
        /// </summary>
        [EnumMember]
        ProjectCategory,
        /// <summary>
        /// a project attribute name search
        /// </summary>
        [EnumMember]
        Attribute
    }
}
