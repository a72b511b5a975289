/*
 * Serializable login result carrying a token and the multi-factor authentication mode.
 */
using System.Runtime.Serialization;

namespace Contracts
{
    [DataContract]
    public class LoginTokenData
    {
        [DataMember]
        public string token;

        [DataMember]
        public MFAMode mfa_mode;
    }
}
