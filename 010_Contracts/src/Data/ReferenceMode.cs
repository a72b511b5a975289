/*
 * How a file reference is attached, serialized by name; Standard is 0.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ReferenceMode
    {
        [EnumMember]Standard,
        [EnumMember]Overlay,
        [EnumMember]MasterShare,
        [EnumMember]CADDataShortcutsProject
    }
}
