using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// How the file list should display file entries
    /// </summary>
    [DataContract]
    public enum FileListViewMode
    {
        /// <summary>
        /// shows the details of each file - that is File, Size, CreatdOn, Created By, Last Changed By, On
        /// </summary>
        [EnumMember]
        Details = 0,
        /// <summary>
        /// shows the file as datatable icon only. the grid is opened in LargeIcon mode
        /// </summary>
        [EnumMember]
        LargeIcons = 1,
    }
}
