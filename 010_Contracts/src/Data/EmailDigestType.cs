using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Email digest option available to the user
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum EmailDigestType : int
    {
        /// <summary>
        /// email digest option is optional, user can choose
        /// </summary>
        [EnumMember, System.ComponentModel.DataAnnotations.Display(Name = "Optional")]
        Optional = 0,
        /// <summary>
        /// user is forced to receive email digest
        /// </summary>
        [EnumMember, System.ComponentModel.DataAnnotations.Display(Name = "Always Digest")]
        AlwaysDigest = 1
    }
}
