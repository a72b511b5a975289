using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// a download dependency rule associates how a dependency relation is identified
    /// </summary>
    [DataContract]
    public enum DownloadDependencyRuleType
    {
        /// <summary>
        /// identification is based on a specific project folder (Path) and its sub-folders
        /// </summary>
        [EnumMember]
        [Description("specific folder")]
        SpecificFolder = 0,
        /// <summary>
        /// a relative path to a project folder is set as a starting point
        /// </summary>
        [Description("folder via a relative path")]
        [EnumMember]
        FolderRelativePath = 1,
        /// <summary>
        /// a specific file descriptor is provided as a start and source of the download rule
        /// </summary>
        [Description("specific file")]
        [EnumMember]
        SpecificFile = 2
    };
}
