/*
 * Serializable stamp definition that pairs stamp text with a list of masks and a default flag.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DataContract]
    public class EmailStamp
    {
        [DataMember]
        public bool is_default;

        [DataMember]
        public EntityID stamp_id;

        /// <summary>
        /// Starts empty rather than null only when constructed, because DataContractSerializer
        /// skips field initialisers when it deserializes.
        /// </summary>
        [DataMember]
        public List<string> masks = new List<string>();

        [DataMember]
        public string stamp = "";
    }
}
