/*
 * Payload unlinking a list of files, with two flags that govern what happens when those files are
 * referenced.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class UnLinkFileEventData : EventData
    {
        [DataMember] public bool allow_unlink_when_referenced;

        [DataMember] public List<EntityID> file_ids;

        [DataMember] public bool replace_refs_with_link_source;
    }
}
