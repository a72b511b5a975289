/*
 * A dropped file goes into the current folder, either renamed or versioned, or into a new folder.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum WebFileDropCreateMode
    {
        [EnumMember]
        Current_Folder_Unique_Name = 0,
        [EnumMember]
        Current_Folder_New_Version = 1,
        [EnumMember]
        New_Folder = 2
    }
}
