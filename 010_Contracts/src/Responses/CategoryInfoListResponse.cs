/*
 * Returns a list of CategoryInfo as an OperationResponse. Success constructors take at most a task
 * id, and the list is filled afterwards through Categories, which has no setter. The string
 * constructors build responses at the Error level, optionally with a client id. Those without an
 * error code are marked obsolete.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CategoryInfoListResponse : OperationResponse
    {
        /// <summary>
        /// Created empty so Categories can be added to right after construction; an error response
        /// keeps it empty rather than null.
        /// </summary>
        [DataMemberAttribute] private List<CategoryInfo> _cats = new List<CategoryInfo>();

        public CategoryInfoListResponse()
        {
        }

        public CategoryInfoListResponse(long task_id) : base(task_id)
        {
        }

        public CategoryInfoListResponse(string error, string err_code) : base(OperationResponseLevel.Error, error,
            err_code)
        {
        }

        /// <summary>
        /// Same as the two-string error constructor, but it also hands the client id to the base.
        /// </summary>
        public CategoryInfoListResponse(long client_id, string error, string err_code) : base(client_id,
            OperationResponseLevel.Error, error, err_code)
        {
        }

        public CategoryInfoListResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CategoryInfoListResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CategoryInfoListResponse(long client_id, string error) : base(client_id, OperationResponseLevel.Error,
            error)
        {
        }

        public List<CategoryInfo> Categories => _cats;
    }
}
