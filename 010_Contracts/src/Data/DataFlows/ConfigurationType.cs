/*
 * Data-contract choice between Default (0) and Profile (1) configuration.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ConfigurationType
    {
        [EnumMember]
        Default,
        [EnumMember]
        Profile
    }
}
