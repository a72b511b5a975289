using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// what type of connector entity does this mapping apply to?
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum ConnectorMappingEntityType
    {
        /// <summary>
        /// project entity change
        /// </summary>
        [EnumMember]
        Project = 0,
        /// <summary>
        /// contact entity change
        /// </summary>
        [EnumMember]
        Contact = 1,
        /// <summary>
        /// company entity change
        /// </summary>
        [EnumMember]
        Company = 2,
        /// <summary>
        /// Task/attachment entity change
        /// </summary>
        [EnumMember]
        Task = 3,
        /// <summary>
        /// file entity change
        /// </summary>
        [EnumMember]
        File = 4,
        /// <summary>
        /// folder entity change
        /// </summary>
        [EnumMember]
        Folder = 5,
        /// <summary>
        /// Project note entity change
        /// </summary>
        [EnumMember]
        ProjectNote = 6
    }
}
