using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Type of a connector config input parameter
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum ConnectorConfigInfoType
    {
        /// <summary>
        /// a string
        /// </summary>
        [EnumMember]
        String = 0,
        /// <summary>
        /// a boolean (yes/no)
        /// </summary>
        [EnumMember]
        Bool = 1,
        /// <summary>
        /// a password
        /// </summary>
        [EnumMember]
        Password = 2,
        /// <summary>
        /// a path to Synergy user.ini
        /// </summary>
        [EnumMember]
        SynergyFilePath = 3,
        /// <summary>
        /// DateTime
        /// </summary>
        [EnumMember]
        DateTime = 4
    }
}
