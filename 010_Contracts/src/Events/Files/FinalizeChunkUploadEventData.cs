/*
 * Payload that closes a chunked upload session. It names the session and the number of chunks
 * sent, the target file ID and path, and the operation. It also carries the attributes,
 * description and workflow data to store with the file.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class FinalizeChunkUploadEventData : EventData
    {
        [DataMember] public AttributeValueCollection change_attributes;

        [DataMember] public string chunk_upload_session_id;

        [DataMember] public string description;

        [DataMember] public AttributeValueCollection file_attributes;

        [DataMember] public string full_file_path;

        [DataMember] public EntityID id;

        [DataMember] public bool keep_check_out;

        /// <summary>
        /// Nullable, so an absent time stays distinct from DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime? last_modified_time;

        [DataMember] public long local_upload_event_id;

        [DataMember] public int number_of_chunks;

        [DataMember] public FileOperation operation;

        [DataMember] public WorkflowNonAttributeCaptureData workflow_capture_data;
    }
}
