/*
 * Reports which AuthorizationMode applies, or an error, as an OperationResponse. Only the
 * AuthorizationMode constructor sets the mode, and every other constructor leaves the Windows
 * default in place.
 */
using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class AuthorizationModeResponse : OperationResponse
    {
        /// <summary>
        /// Defaults to Windows, so an error response still reads Windows from Mode. Check the
        /// response level before relying on it.
        /// </summary>
        [DataMemberAttribute] private AuthorizationMode _auth_mode = AuthorizationMode.Windows;

        public AuthorizationModeResponse()
        {
        }

        public AuthorizationModeResponse(string error, string err_code) : base(OperationResponseLevel.Error, error,
            err_code)
        {
        }

        public AuthorizationModeResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }

        /// <summary>
        /// Goes through the base parameterless constructor; only the mode is set here.
        /// </summary>
        public AuthorizationModeResponse(AuthorizationMode mode)
        {
            _auth_mode = mode;
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public AuthorizationModeResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        public AuthorizationMode Mode => _auth_mode;
    }
}
