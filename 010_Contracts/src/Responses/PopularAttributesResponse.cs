/*
 * Returns two maps from EntityID to AttributeInfo, attrib_ids and change_ids, as an
 * OperationResponse. Both are public fields that stay null until the caller assigns them; the
 * constructors only set up the base.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class PopularAttributesResponse : OperationResponse
    {
        [DataMemberAttribute] public Dictionary<EntityID, AttributeInfo> attrib_ids;
        [DataMemberAttribute] public Dictionary<EntityID, AttributeInfo> change_ids;

        public PopularAttributesResponse(long event_id) : base(event_id)
        {
        }

        public PopularAttributesResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public PopularAttributesResponse()
        {
        }
    }
}
