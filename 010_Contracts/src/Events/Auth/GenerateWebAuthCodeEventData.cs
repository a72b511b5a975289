/*
 * Declares no data members, so it serializes only what its EventData base defines.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Auth
{
    [DataContract]
    public class GenerateWebAuthCodeEventData : EventData
    {
    }
}
