/*
 * Event payload holding the IDs of files whose check-out is to be cancelled.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class CancelFileCheckOutEventData : EventData
    {
        [DataMember] public List<EntityID> file_ids;
    }
}
