/*
 * Returns, for each AttributeInfo, a list of strings as an OperationResponse. The constructors
 * only pass an event id, level, message and error code to the base. The dictionary is filled by
 * whoever builds the response, either through the Attributes setter or by adding to the instance
 * it returns.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class AttributeExtensionResponse : OperationResponse
    {
        /// <summary>
        /// Starts as an empty dictionary, so Attributes is non-null on any instance built by a
        /// constructor. Key lookups depend on how AttributeInfo defines equality and hash code.
        /// </summary>
        [DataMemberAttribute] private Dictionary<AttributeInfo, List<string>> _info = new();

        public AttributeExtensionResponse()
        {
        }

        public AttributeExtensionResponse(long event_id) : base(event_id)
        {
        }

        public AttributeExtensionResponse(long event_id, OperationResponseLevel level, string message, string err_code) : base(event_id, level, message,
            err_code)
        {
        }

        public AttributeExtensionResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        /// <summary>
        /// Marked obsolete so callers move to the overload that also takes an error code.
        /// </summary>
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public AttributeExtensionResponse(long event_id, OperationResponseLevel level, string message) : base(event_id, level, message)
        {
        }

        public Dictionary<AttributeInfo, List<string>> Attributes
        {
            get { return _info; }
            // Replaces the whole dictionary, and accepts null. Because this field is the data
            // member, whatever is assigned here is what gets serialized.
            set { _info = value; }
        }
    }
}
