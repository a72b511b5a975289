/*
 * Serializable pairing of an attribute ID with an EmailStampSourceType value.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class EmailStampSource
    {
        [DataMember]
        public EntityID attribute_id;

        [DataMember]
        public EmailStampSourceType source_type;
    }
}
