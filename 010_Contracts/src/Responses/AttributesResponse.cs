/*
 * Returns a flat list of AttributeInfo as an OperationResponse. The constructors forward event id,
 * level, message and error code to the base, and the list is set or filled through Attributes
 * afterwards. Two constructors that lack an error code are kept but marked obsolete.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using Newtonsoft.Json;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class AttributesResponse : OperationResponse
    {
        /// <summary>
        /// The data member that carries the list. It starts empty, so a response with nothing added
        /// serializes an empty list rather than none.
        /// </summary>
        [DataMemberAttribute] private List<AttributeInfo> _info = new();

        public AttributesResponse(long event_id) : base(event_id)
        {
        }

        public AttributesResponse(long event_id, OperationResponseLevel level, string message, string err_code) : base(event_id, level, message,
            err_code)
        {
        }

        public AttributesResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        /// <summary>
        /// JsonIgnore keeps Newtonsoft.Json from writing this property; the list is serialized only
        /// through the _info data member.
        /// </summary>
        [JsonIgnoreAttribute]
        public List<AttributeInfo> Attributes
        {
            get { return _info; }
            set { _info = value; }
        }

        public AttributesResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public AttributesResponse(long event_id, OperationResponseLevel level, string message) : base(event_id, level, message)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public AttributesResponse(OperationResponseLevel level, string message) : base(level, message)
        {
        }
    }
}
