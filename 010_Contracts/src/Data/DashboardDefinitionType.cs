using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Type of a dashboard definition
    /// </summary>
    [DataContract]
    public enum DashBoardDefinitionType
    {
        /// <summary>
        /// belongs to a project
        /// </summary>
        [EnumMember]
        Project,
        /// <summary>
        /// belongs to a system
        /// </summary>
        [EnumMember]
        System,
        /// <summary>
        /// a default system dashboard
        /// </summary>
        [EnumMember]
        Default
    }
}
