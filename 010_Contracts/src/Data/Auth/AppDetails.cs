/*
 * Holds the three strings an application registration needs for sign-in: client id, tenant id and
 * redirect URI. It is marked for both binary and data contract serialization.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.Auth
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class AppDetails
    {
        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public string TenantId { get; set; }

        [DataMember]
        public string RedirectUri { get; set; }
    }
}
