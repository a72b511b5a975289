/*
 * Search payload of known IDs and file extensions. It has two separate limits, each an option plus
 * an ID: one scopes the search and one scopes the files that can be referenced.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class FindUnmanagedReferencesEventData : EventData
    {
        [DataMember] public List<EntityID> known_ids;

        [DataMember] public List<string> extensions;

        [DataMember] public SearchLimitOption limit_type;

        [DataMember] public EntityID limit_id;

        [DataMember] public SearchLimitOption referenceable_files_limit;

        [DataMember] public EntityID reference_files_limit_id;
    }
}
