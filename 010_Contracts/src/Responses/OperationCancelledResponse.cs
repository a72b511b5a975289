/*
 * Signals that an operation was cancelled, with an optional message and error code. It has no data
 * members of its own.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class OperationCancelledResponse : OperationResponse
    {
        /// <summary>
        /// Chains to the event id constructor with 0.
        /// </summary>
        public OperationCancelledResponse() : this(0)
        {
        }

        public OperationCancelledResponse(long event_id) : base(event_id)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationCancelledResponse(long event_id, string cancel_message) : base(event_id, OperationResponseLevel.Ok, cancel_message)
        {
        }

        /// <summary>
        /// Uses OperationResponseLevel.Ok rather than Error, so a cancellation that carries a
        /// message is not reported at the error level.
        /// </summary>
        public OperationCancelledResponse(long event_id, string cancel_message, string err_code) : base(event_id, OperationResponseLevel.Ok, cancel_message, err_code)
        {
        }
        public OperationCancelledResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }
    }
}
