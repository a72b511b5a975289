using System.Runtime.Serialization;


namespace Contracts.Data
{
    /// <summary>
    /// the type of the form of this download rule
    /// </summary>
    [DataContract]
    public enum DownloadDependencyRuleOwnerType
    {
        /// <summary>
        /// applies directly to a project
        /// </summary>
        [EnumMember]
        Project = 0,
        /// <summary>
        /// applies to all project that are managed by a ManagedFolder
        /// </summary>
        [EnumMember]
        ManagedFolder,
        /// <summary>
        /// applies directly to a TD Project
        /// </summary>
        [EnumMember]
        TDProject
    };
}
