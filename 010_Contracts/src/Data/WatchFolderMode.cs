using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Rename is 0, so an unset or default mode reads as Rename; the explicit values keep 0, 1 and
    /// 2 fixed if members are reordered.
    /// </summary>
    [DataContract]
    public enum WatchFolderMode
    {
        /// <summary>
        /// Create a new version of an existing file, if the file already exists.
        /// Throw an exception if more than one file exists with the new name
        /// </summary>
        [EnumMember]
        Rename = 0,
        /// <summary>
        /// Ignore the file if it already exists
        /// </summary>
        [EnumMember]
        Ignore = 1,
        /// <summary>
        /// Dynamic means that the service imports the file and then decides whether the
        /// import is a new file or a version of an existing file. The file name is changed
        /// so that it has a unique name and the datacapture will save it under that new name.
        /// This mode is mainly for cases  where the datacapture event method cannot match 
        /// a file to the imported file.
        /// </summary>
        [EnumMember]
        Dynamic = 2
    }
}
