/*
 * Returns task search result nodes as an OperationResponse in the public res_nodes list, which
 * callers fill after construction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    public class TaskSearchResponse : OperationResponse
    {
        /// <summary>
        /// Initialized to an empty list so results can be appended at once; error responses keep it
        /// empty rather than null.
        /// </summary>
        [DataMemberAttribute] public List<TaskSearchResultNode> res_nodes = new List<TaskSearchResultNode>();

        /// <summary>
        /// Error form tied to an event id. The level constructor below uses the base overload that
        /// takes no id.
        /// </summary>
        public TaskSearchResponse(long event_id, string err, string err_code) : base(event_id,
            OperationResponseLevel.Error, err, err_code)
        {
        }

        public TaskSearchResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code)
        {
        }

        public TaskSearchResponse(long event_id) : base(event_id)
        {
        }

        public TaskSearchResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public TaskSearchResponse(long event_id, string err) : base(event_id, OperationResponseLevel.Error, err)
        {
        }
    }
}
