using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.ClashDetection
{
    /// <summary>
    /// Clash States
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ClashDetectionState : short
    {
        /// <summary>
        /// Clash queued
        /// </summary>
        [EnumMember]
        Queued = 0,

        /// <summary>
        /// Clash is currently running
        /// </summary>
        [EnumMember]
        Processing = 1,

        /// <summary>
        /// Clash is finished
        /// </summary>
        [EnumMember]
        Finished = 2,

        /// <summary>
        /// Clash Failed
        /// </summary>
        [EnumMember]
        Failed = 3
    }
}
