using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    /// <summary>
    /// Reference updates keyed by file, so each file can appear only once.
    /// </summary>
    [DataContract]
    public class UpdateReferencesEventData : EventData
    {
        [DataMember]
        public Dictionary<EntityID, UpdateReferencesData> file_references;
    }
}
