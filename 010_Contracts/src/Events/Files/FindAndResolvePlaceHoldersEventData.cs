/*
 * Payload naming a file and a folder, plus the attribute values supplied for resolving that file's
 * placeholders.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class FindAndResolvePlaceHoldersEventData : EventData
    {
        [DataMember] public EntityID file_id;
        [DataMember] public EntityID folder_id;
        [DataMember] public AttributeValueCollection supplied_attribute_values;
    }
}
