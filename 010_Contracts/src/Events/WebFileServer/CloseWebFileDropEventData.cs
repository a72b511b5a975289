/*
 * Names the web file drop to close by its id.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class CloseWebFileDropEventData : EventData
    {
        [DataMember]
        public EntityID WebDropId { get; set; }
    }
}
