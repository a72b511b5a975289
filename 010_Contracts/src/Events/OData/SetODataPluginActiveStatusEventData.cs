/*
 * Sets whether the plugin identified by plugin_id is active, using the active flag.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.OData
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class SetODataPluginActiveStatusEventData : EventData
    {
        [DataMember] public EntityID plugin_id { get; set; }
        [DataMember] public bool active { get; set; }
    }
}
