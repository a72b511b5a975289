/*
 * Payload scoping preview generation to one entity and its type.
 */
using Contracts.Data;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class GenPreviewsEventData : EventData
    {
        [DataMember] public EntityID constraint_id;

        [DataMember] public EntityType constraint_type;

        /// <summary>
        /// True only when built in code; deserialization skips initializers and leaves false.
        /// </summary>
        [DataMember] public bool latest_only = true;
    }
}
