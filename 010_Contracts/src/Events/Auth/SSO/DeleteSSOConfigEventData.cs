/*
 * Event data naming by EntityID the SSO configuration to delete.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Auth.SSO
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class DeleteSSOConfigEventData : EventData
    {
        [DataMember]
        public EntityID id;
    }
}
