/*
 * Payload for creating a file from a base document in a folder, with string-keyed replacements and
 * resolved attributes and two flags for how they are written.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class CreateNewFileEventData : EventData
    {
        [DataMember] public EntityID base_doc_id;

        [DataMember] public bool create_replacements_as_file_attributes;

        [DataMember] public bool create_resolved_as_plain_text;

        /// <summary>
        /// Empty rather than null only when built in code; DataContractSerializer does not run this
        /// initializer.
        /// </summary>
        [DataMember] public string file_name = "";

        [DataMember] public EntityID folder_id;

        [DataMember] public FileChangeData change_data;

        [DataMember] public Dictionary<string, EntityID> resolved_attributes;

        [DataMember] public Dictionary<string, string> replacements;
    }
}
