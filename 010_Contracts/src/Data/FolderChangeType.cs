using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Describes what change happended to the folder
    /// </summary>
    [DataContract]
	public enum FolderChangeType
	{
        /// <summary>
        /// Added a new folder
        /// </summary>
        [EnumMember]
		Add = 0,
        /// <summary>
        /// Changed an existing folder, e.g. name, description
        /// </summary>
        [EnumMember]
        Change = 1,
        /// <summary>
        /// Deleted an existing folder
        /// </summary>
        [EnumMember]
        Delete = 2,
	}
}
