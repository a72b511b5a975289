using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// the authentication type for the email
    /// </summary>	
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum EmailAuthenticationType
    {
        /// <summary>
        /// no email server
        /// </summary>
        [EnumMember, System.ComponentModel.DataAnnotations.Display(Name = "No email server")]
        None,
        /// <summary>
        /// Basic
        /// </summary>
        [EnumMember, System.ComponentModel.DataAnnotations.Display(Name = "Basic")]
        Basic,
        /// <summary>
        /// Exchange Online with Entra ID
        /// </summary>
        [EnumMember, System.ComponentModel.DataAnnotations.Display(Name = "Exchange Online with Entra ID")]
        EntraID,
    }
}
