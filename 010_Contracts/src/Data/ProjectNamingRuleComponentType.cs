/*
 * Project naming rule parts: attribute or string, each in plain or fixed form.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ProjectNamingRuleComponentType
    {
        [EnumMember]Attribute,
        [EnumMember]String,
        [EnumMember]FixedAttribute,
        [EnumMember]FixedString,
    }
}
