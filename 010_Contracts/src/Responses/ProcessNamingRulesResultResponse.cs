/*
 * Pairs a ProcessNamingRulesResult with the name it was computed from, inside an operation
 * response. Both members are settable, and the default constructor leaves them null for
 * deserialization or later assignment.
 */
using System.Reflection;
using Contracts.Data;
using System.Runtime.Serialization;


namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class ProcessNamingRulesResultResponse : OperationResponse
    {
        public ProcessNamingRulesResultResponse(ProcessNamingRulesResult result, string original_name)
        {
            Result = result;
            OriginalName = original_name;
        }

        public ProcessNamingRulesResultResponse() { }

        [DataMember]
        public ProcessNamingRulesResult Result { get; set; }

        [DataMember]
        public string OriginalName { get; set; }
    }
}
