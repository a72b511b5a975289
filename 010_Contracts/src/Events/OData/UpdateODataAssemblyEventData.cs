/*
 * Carries a plugin description and an assembly as raw bytes, together with the is_creating flag.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.OData
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class UpdateODataAssemblyEventData : EventData
    {
        [DataMember] public bool is_creating { get; set; }
        [DataMember] public ODataPlugin plugin { get; set; }
        [DataMember] public byte[] assembly_bytes { get; set; }
    }
}
