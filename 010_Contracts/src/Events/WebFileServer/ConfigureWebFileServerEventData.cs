/*
 * Carries web file server settings and a flag to restart the web server, which is true by default.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class ConfigureWebFileServerEventData : EventData
    {
        [DataMember]
        public WebFileServerData data;

        [DataMember]
        public bool RestartWebServer = true;
    }
}
