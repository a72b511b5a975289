/*
 * Names the web file drop to delete by its id.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class DeleteWebFileDropEventData : EventData
    {
        [DataMember]
        public EntityID web_drop_id;
    }
}
