/*
 * Service protocol style, Rest (0) or Kvp (1), serialized by name.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ServiceMode
    {
        [EnumMember]Rest,
        [EnumMember]Kvp
    }
}
