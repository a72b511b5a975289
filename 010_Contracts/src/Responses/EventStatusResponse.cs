/*
 * Returns an EventStatus for a client id as an OperationResponse. Only the first constructor sets
 * status; the others leave it at its default.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    public class EventStatusResponse : OperationResponse
    {
        [DataMemberAttribute] public EventStatus status;

        public EventStatusResponse(EventStatus e, long client_id) : base(client_id)
        {
            status = e;
        }

        public EventStatusResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public EventStatusResponse()
        {
        }
    }
}
