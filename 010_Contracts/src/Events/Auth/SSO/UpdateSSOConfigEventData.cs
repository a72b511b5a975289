/*
 * Event data carrying a replacement SSOConfig, shaped like the create event.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data.Auth.SSO;

namespace Contracts.Events.Auth.SSO
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class UpdateSSOConfigEventData : EventData
    {
        [DataMember]
        public SSOConfig config;
    }
}
