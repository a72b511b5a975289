/*
 * Returns a search context for each matching AttributeInfo as an OperationResponse. The
 * constructors only pass id, level, message and error code to the base. Attributes has no setter,
 * so code building the response adds entries to the existing dictionary rather than replacing it.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class AttributeSearchResponse : OperationResponse
    {
        /// <summary>
        /// Created empty up front because Attributes is read-only, and code filling the response
        /// needs an existing dictionary to add to.
        /// </summary>
        [DataMemberAttribute] private Dictionary<AttributeInfo, AttributeSearchContext> _attribs = new();

        public AttributeSearchResponse()
        {
        }

        public AttributeSearchResponse(long event_id) : base(event_id)
        {
        }

        public AttributeSearchResponse(long event_id, OperationResponseLevel level, string message, string err_code) : base(event_id, level, message,
            err_code)
        {
        }

        public AttributeSearchResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public AttributeSearchResponse(long event_id, OperationResponseLevel level, string message) : base(event_id, level, message)
        {
        }

        public Dictionary<AttributeInfo, AttributeSearchContext> Attributes => _attribs;
    }
}
