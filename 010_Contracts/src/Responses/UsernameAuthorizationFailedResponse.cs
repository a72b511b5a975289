/*
 * Operation response for a failed username authorization; the constructors that take a message
 * forward to OperationResponse, with the level set to Error unless one is passed, and a
 * parameterless constructor is also provided for serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security;


namespace Contracts.Responses
{
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class UsernameAuthorizationFailedResponse : OperationResponse
    {
        public UsernameAuthorizationFailedResponse(string message, string err_code)
            : base(OperationResponseLevel.Error, message, err_code)
        {
        }

        public UsernameAuthorizationFailedResponse(OperationResponseLevel level, string message, string err_code) :
            base(level, message, err_code)
        {
        }

        /// <summary>
        /// Default constructor, for serialization
        /// </summary>
        public UsernameAuthorizationFailedResponse() { }
        
        /// <summary>
        /// Marked obsolete; this constructor forwards only the message with Error level and
        /// supplies no error code.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public UsernameAuthorizationFailedResponse(string message)
            : base(OperationResponseLevel.Error, message)
        {
           
        }
    }
}
