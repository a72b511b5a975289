/*
 * Two data-contract collision kinds; implicit values are Clearance 0 and Hard 1.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.ClashDetection
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum CollisionType
    {
        [EnumMember]
        Clearance,
        [EnumMember]
        Hard
    }
}
