/*
 * Payload naming the two files of a merge, plus a rename flag and a purge flag.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class MergeFilesEventData : EventData
    {
        [DataMember] public EntityID from_file_id;
        [DataMember] public bool is_rename_to_deleted_file_name;
        [DataMember] public EntityID to_file_id;
        /// <summary>
        /// Starts true only when built in code; deserialization skips the initializer.
        /// </summary>
        [DataMember] public bool purge_original_file = true;
    }
}
