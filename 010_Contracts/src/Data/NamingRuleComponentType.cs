/*
 * Naming rule component kinds numbered from 1, because FixedText is set to 1 explicitly.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum NamingRuleComponentType
    {
        /// <summary>
        /// Values run 1 to 11, so no member is 0 and default(NamingRuleComponentType) has no name.
        /// </summary>
        [EnumMember]FixedText=1,
        [EnumMember]FreeText,
        [EnumMember]FreeTextRequired,
        [EnumMember]NamedText,
        [EnumMember]ContextFreeAttribute,
        [EnumMember]ServerProcessed,
        [EnumMember]ServerProcessedCounter,
        [EnumMember]CounterWithContextFreeAttribute,
        [EnumMember]FileName,
        [EnumMember]ContextFreeAttributeWithLength,

        [EnumMember]NamedTextDoesNotDefaultToFileName
    }
}
