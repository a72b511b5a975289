/*
 * Has no members, so the type alone carries the restart request.
 */
using Contracts.Data;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class RestartWebServerEventData : EventData
    {
    }
}
