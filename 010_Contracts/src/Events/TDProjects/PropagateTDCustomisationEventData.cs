/*
 * Names the source entity, by id and EntityType, for TD customisation propagation.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class PropagateTDCustomisationEventData : EventData
    {
        [DataMember]
        public EntityID source_id;

        [DataMember]
        public EntityType source_type;
    }
}
