/*
 * Event payload carrying a single token string for SMTP use.
 */
using Contracts.Events;
using System.Runtime.Serialization;

namespace Contracts.Data.Auth
{
    public class SetEntraIdTokenForSmtpEventData : EventData
    {
        [DataMember]
        public string token { get; set; }
    }
}
