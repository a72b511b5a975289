/*
 * Serializable data for registering a multi-factor device: shared secret, server name and
 * identity.
 */
using System.Runtime.Serialization;

namespace Contracts
{
    [DataContract]
    public class MFADeviceRegistration
    {
        [DataMember]
        public string shared_secret;

        [DataMember]
        public string server_name;

        [DataMember]
        public string identity;
    }
}
