/*
 * Relation between files: association, or standard or overlay reference.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum RelatedFileType
    {
        [EnumMember]Association,
        [EnumMember]StandardReference,
        [EnumMember]OverlayReference
    }
}
