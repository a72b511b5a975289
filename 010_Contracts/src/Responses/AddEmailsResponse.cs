/*
 * Carries the outcome of an add-emails operation as a data contract. The success constructor
 * passes the event id to the base and sets SkipPostProcessing; the level, message and code
 * constructor leaves it false.
 */
using System.Runtime.Serialization;

namespace Contracts.Responses
{
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class AddEmailsResponse : OperationResponse
    {
        public AddEmailsResponse()
        { }
        public AddEmailsResponse(bool skip_post_processing, long event_id) : base(event_id)
        {
            SkipPostProcessing = skip_post_processing;
        }

        public AddEmailsResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code)
        { }

        [DataMember]
        public bool SkipPostProcessing { get; private set; }
    }
}
