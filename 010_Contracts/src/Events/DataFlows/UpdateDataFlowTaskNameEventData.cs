/*
 * Event payload pairing a task_id with a cosmetic_name string, both serialized as data contract
 * members.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.DataFlows
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [DataContract]
  public class UpdateDataFlowTaskNameEventData : EventData
  {
    [DataMember]
    public EntityID task_id;
    [DataMember]
    public string cosmetic_name;
  }
}
