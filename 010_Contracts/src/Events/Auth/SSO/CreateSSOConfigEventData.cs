/*
 * Event data carrying a full SSOConfig to create; it has the same shape as the update event.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.Auth.SSO;

namespace Contracts.Events.Auth.SSO
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class CreateSSOConfigEventData : EventData
    {
        [DataMember]
        public SSOConfig config;
    }
}
