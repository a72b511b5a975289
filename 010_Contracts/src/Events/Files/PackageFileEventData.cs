/*
 * Payload selecting one file and a version number to package.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class PackageFileEventData : EventData
    {
        [DataMember] public EntityID file_id;

        [DataMember] public int version;
    }
}
