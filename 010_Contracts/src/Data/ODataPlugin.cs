/*
 * Data contract describing a registered plugin: its ID, assembly name and GUID, display name,
 * active flag, the user who added it, its last update time, and the entity set and function names
 * it lists as strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class ODataPlugin
    {
        [DataMember]
        public EntityID ID { get; set; }
        [DataMember]
        public String AssemblyName { get; set; }
        [DataMember]
        public Guid AssemblyGuid { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public Boolean Active { get; set; }
        [DataMember]
        public EntityID AddedByUserID { get; set; }
        [DataMember]
        public DateTime LastUpdated { get; set; }
        /// <summary>
        /// Neither list has an initializer, so EntitySets and Functions stay null until they are
        /// assigned or filled by deserialization.
        /// </summary>
        [DataMember]
        public List<String> EntitySets { get; set; }
        [DataMember]
        public List<String> Functions { get; set; }
    }
}
