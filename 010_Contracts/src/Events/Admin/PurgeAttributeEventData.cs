/*
 * Event data naming by EntityID the attribute to purge.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class PurgeAttributeEventData : EventData
    {
        [DataMember]
        public EntityID attribute_id;
    }
}
