/*
 * Groups several OperationResponse objects into one response that is itself an OperationResponse.
 * Each instance creates its inner list empty, and Responses has no setter, so callers add entries
 * through the list it returns.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
    [DataContract]
    public class OperationResponseList : OperationResponse
    {
        [DataMember]
        private List<OperationResponse> _response_list = new List<OperationResponse>();

        public OperationResponseList(long event_id) : base(event_id) { }

        public OperationResponseList(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public OperationResponseList() { }

        public List<OperationResponse> Responses
        {
            get { return _response_list; }
        }
    }
}
