/*
 * Defines payloads for single-folder operations: check-in, a server-only check-in variant,
 * check-out, delete and fetching a folder's files. Field initializers supply the defaults for
 * instances built in code.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Events.Files;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class CheckInFolderEventData : EventData
    {
        [DataMember] public EntityID folder_id = null;
        [DataMember] public bool keep_check_out = false;
        [DataMember] public long local_zip_event_id;
        [DataMember] public string description = "";
        [DataMember] public DataTransferMode mode = DataTransferMode.SingleLocal;
        [DataMember] public List<TaskUpdate> task_updates = null;
        /// <summary>
        /// Starts as an empty list, while task_updates starts null, so code that creates an
        /// instance can add change records at once. If the instance is read back by
        /// DataContractSerializer, which skips initializers, an absent member leaves this null.
        /// </summary>
        [DataMember] public List<ChangeData> change_file_data = new List<ChangeData>();
    } // end of class CheckInFolderEventData

    /// <summary>
    /// Uses a pointer to a temporary zip to check-in folders - only performed within the server process
    /// </summary>
    [DataContract]
    public class ServerOnlyCheckInFolderEventData : CheckInFolderEventData
    {
        /// <summary>
        /// Adds no members, so it serializes exactly what CheckInFolderEventData does and differs
        /// only by its type.
        /// </summary>
        public ServerOnlyCheckInFolderEventData(){}
    }


    [DataContract]
    public class CheckOutFolderEventData : EventData
    {
        [DataMember] public EntityID folder_id = null;
        [DataMember] public bool deliver_folder = false;
        /// <summary>
        /// Uses a HashSet, so each file id appears at most once, as judged by EntityID's equality.
        /// </summary>
        [DataMember] public System.Collections.Generic.HashSet<EntityID> skip_files = null;
        [DataMember] public DataTransferMode transfer_mode = DataTransferMode.SingleLocal;
        [DataMember] public int delivery_version = -1;
        [DataMember] public CompressionLevel compression_level = CompressionLevel.Normal;
    } // end of class CheckOutFolderEventData

    [DataContract]
    public class DeleteFolderEventData : EventData
    {
        [DataMember] public EntityID folder_id = null;
        [DataMember] public bool full_purge = false;
    } // end of class DeleteFolderEventData


    [DataContract]
    public class GetFolderFilesEventData : EventData
    {
        [DataMember] public EntityID folder_id = null;
        [DataMember] public bool get_attributes = false;
        /// <summary>
        /// DateTime.MinValue is the earliest representable time, so by default no change time falls
        /// before it.
        /// </summary>
        [DataMember] public System.DateTime changed_since = System.DateTime.MinValue;
        [DataMember] public int chunk_size = 150;

        public GetFolderFilesEventData() : base() { }
    } // end of class GetFolderFilesEventData
} // end of namespace Contracts.Events.Folders
