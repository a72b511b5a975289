/*
 * Has no members, so the type alone carries the request.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Users
{
    [DataContract]
    public class AllocateMissingPersonalProjectEventData : EventData
    {

    }
}
