using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// describes what kind of input is used for an execution scheduler plugin
    /// </summary>
    [DataContract]
    public enum EntityIDInputType
    {
        /// <summary>
        /// no input needed
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// one EntityID entry per line
        /// </summary>
        [EnumMember]
        List,
        /// <summary>
        /// a human entered string that gets parsed by the server
        /// </summary>
        [EnumMember]
        StoredQuery
    }
}
