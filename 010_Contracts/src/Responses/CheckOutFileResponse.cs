/*
 * Returns the result of a file check-out as an OperationResponse: the check-out details, the
 * file's EntityID and its FileInfo. The first constructor sets all three together with the event
 * id. The error and parameterless constructors leave them at their defaults, and they are exposed
 * only through read-only properties.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class CheckoutFileResponse : OperationResponse
    {
        [DataMemberAttribute] private CheckOutInfo _info;
        [DataMemberAttribute] private EntityID _file_id;
        [DataMemberAttribute] private FileInfo _file_info;

        /// <summary>
        /// Parameter order differs from field order: the file id comes first and the event id last.
        /// </summary>
        public CheckoutFileResponse(EntityID file_id, CheckOutInfo info, FileInfo file_info, long event_id) : base(event_id)
        {
            _info = info;
            _file_id = file_id;
            _file_info = file_info;
        }

        public CheckoutFileResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        public CheckoutFileResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        public CheckoutFileResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CheckoutFileResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        public CheckOutInfo CheckoutInfo => _info;

        public EntityID FileID => _file_id;

        public FileInfo FileInfo => _file_info;
    }
}
