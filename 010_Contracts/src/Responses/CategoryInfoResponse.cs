/*
 * Returns a single CategoryInfo as an OperationResponse. Only the task id constructor sets the
 * category. The error constructors and the parameterless one leave Category null, and the error
 * ones build responses at the Error level, with or without a client id.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CategoryInfoResponse : OperationResponse
    {
        [DataMemberAttribute] private CategoryInfo _info;

        /// <summary>
        /// The task id goes to the base, and the info is stored as given, even when it is null.
        /// </summary>
        public CategoryInfoResponse(long task_id, CategoryInfo info) : base(task_id)
        {
            _info = info;
        }

        public CategoryInfoResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        public CategoryInfoResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        /// <summary>
        /// Error form that also passes the client id to the base. The three-argument level
        /// constructor, by contrast, uses the base overload without an id.
        /// </summary>
        public CategoryInfoResponse(long client_id, string error, string err_code) : base(client_id,
            OperationResponseLevel.Error, error, err_code)
        {
        }

        public CategoryInfoResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CategoryInfoResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CategoryInfoResponse(long client_id, string error) : base(client_id, OperationResponseLevel.Error, error)
        {
        }

        public CategoryInfo Category => _info;
    }
}
