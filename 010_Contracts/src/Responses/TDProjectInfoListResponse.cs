/*
 * Returns a list of TDProjectInfo entries, exposed as Projects, or an error level and message.
 * Only the list constructor sets the private field, which is serialized directly; in every other
 * form Projects is null.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class TDProjectInfoListResponse : OperationResponse
    {
        [DataMember]
        private List<TDProjectInfo> _info;

        public TDProjectInfoListResponse()
        {
        }

        public TDProjectInfoListResponse(List<TDProjectInfo> info)
        {
            _info = info;
        }

        public TDProjectInfoListResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }


        public List<TDProjectInfo> Projects
        {
            get { return _info; }
        }
        /// <summary>
        /// Error form without an error code.
        /// </summary>
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public TDProjectInfoListResponse(OperationResponseLevel level, string message) : base(level, message) { }
    }
}
