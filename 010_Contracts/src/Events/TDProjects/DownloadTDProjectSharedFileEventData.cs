/*
 * Names a share by id, with a flag that requests a partial download.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class DownloadTDProjectSharedFileEventData : EventData
    {
        [DataMember]
        public EntityID share_id;
        [DataMember]
        public bool partial;
    }

}
