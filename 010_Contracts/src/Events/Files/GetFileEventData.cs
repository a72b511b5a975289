/*
 * Payload requesting one version of a file, with a transfer mode and a compression level.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class GetFileEventData : EventData
    {
        [DataMember] public DataTransferMode transfer_mode;

        [DataMember] public EntityID file_id;

        [DataMember] public int version;

        /// <summary>
        /// Normal only when built in code; deserialization skips this initializer.
        /// </summary>
        [DataMember] public CompressionLevel compression_level = CompressionLevel.Normal;
    }
}
