/*
 * Preview availability for an item: none, present, or still pending; serialized by name.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public enum PreviewState
    {
        [EnumMember] NoPreview,
        [EnumMember] HasPreview,
        [EnumMember] PreviewPending
    }
}
