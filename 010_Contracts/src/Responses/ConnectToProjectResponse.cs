/*
 * Returns the id of the project a connect request reached, or an error status with no id. Every
 * constructor passes event id 0 to the base.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class ConnectToProjectResponse : OperationResponse
    {
        [DataMember]
        EntityID _project_id;

        public ConnectToProjectResponse() : base() { }
        public ConnectToProjectResponse(EntityID project_id):base()
        {
            _project_id = project_id;
        }

        public ConnectToProjectResponse(OperationResponseLevel level, string message, string err_code)
            : base(0, level, message, err_code)
        {
        }

        /// <summary>
        /// Unset in the parameterless and error constructors.
        /// </summary>
        public EntityID ProjectID { get { return _project_id; } }

        /// <summary>
        /// Leaves the error code null, so a failing Message gets no bracketed code prefix.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ConnectToProjectResponse(OperationResponseLevel level, string message)
            : base(0, level, message)
        {
        }


    }
}
