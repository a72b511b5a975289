using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// source type for the email stamp
    /// </summary>
    [DataContract]
    public enum EmailStampSourceType
	{
        /// <summary>
        /// project name will be used as source
        /// </summary>
        [EnumMember]
        ProjectName,
        /// <summary>
        /// a project attribute will be used as source
        /// </summary>
        [EnumMember]
        Attribute,
	}
}
