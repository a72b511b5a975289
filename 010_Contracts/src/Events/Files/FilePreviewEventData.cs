/*
 * Payload selecting one file and a version number for a preview.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class FilePreviewEventData : EventData
    {
        [DataMember] public EntityID file_id;

        [DataMember] public int version;
    }
}
