/*
 * Payload batching several file rename operations, each described by one FileOperationEventData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class RenameFilesEventData : EventData
    {
        [DataMember] public List<FileOperationEventData> rename_files_data = new List<FileOperationEventData>();
    }
}
