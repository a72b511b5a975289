/*
 * Named, typed entity node linked to a parent and a child to form a chain.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class InheritedEntity
    {
        [DataMember]
        public EntityID id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityType EntityType { get; set; }

        [DataMember]
        public InheritedEntity Parent { get; set; }

        /// <summary>
        /// Child has no DataMember, so only the Parent link is serialized and Child is null after
        /// deserialization.
        /// </summary>
        public InheritedEntity Child { get; set; }
    }
}
