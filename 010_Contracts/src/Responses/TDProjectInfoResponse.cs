/*
 * Wraps a single TDProjectInfo with the base status, optionally tied to a client event id. The
 * error forms leave ProjectInfo unset.
 */
using System.Runtime.Serialization;
using System.Reflection;
using System;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class TDProjectInfoResponse : OperationResponse
    {
        [DataMember]
        TDProjectInfo _info;
        public TDProjectInfoResponse(long EventID, TDProjectInfo info) : base(EventID) 
        {
            _info = info;
        }

        public TDProjectInfoResponse(TDProjectInfo info) : base() 
        {
            _info = info;
        }

        /// <summary>
        /// Implicitly chains to the base parameterless constructor, giving level Ok and event id 0.
        /// </summary>
        public TDProjectInfoResponse() { }
        public TDProjectInfoResponse(OperationResponseLevel level, string message, string err_code)
         : base (level, message, err_code) 
        {
        }


        public TDProjectInfo ProjectInfo { get { return _info; } }

        /// <summary>
        /// Leaves the error code null, so Message shows no bracketed code.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TDProjectInfoResponse(OperationResponseLevel level, string message)
         : base (level, message) 
        {
        }
    }
}
