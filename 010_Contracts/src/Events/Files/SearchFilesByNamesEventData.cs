/*
 * Search payload of file names, optionally scoped by a limit entity ID and a limit option.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class SearchFilesByNamesEventData : EventData
    {
        [DataMember] public List<string> file_names = new List<string>();

        [DataMember] public EntityID limit_id;

        [DataMember] public SearchLimitOption limit_option;
    }
}
