/*
 * Wraps one result value of type T in an OperationResponse. Value constructors store data and pass
 * a client id to the base, using -1 when none is given. Error constructors set the Error level,
 * also with -1 unless a client id is supplied. The KnownType attributes name types the
 * data-contract serializer must be told about when they appear where a more general type is
 * declared, such as values in Dictionary<string, object> or a DataOperationResponse<T> sent as its
 * base class. A new T used that way needs its own entry.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data.WebForms;

namespace Contracts.Responses
{
    /// <summary>
    ///     Operation response with additional data associated.
    /// </summary>
    [DataContractAttribute]
    [KnownType(typeof(Dictionary<string, object>))]
    [KnownType(typeof(Dictionary<EntityID, TDSharedElementInfo>))]
    [KnownType(typeof(DataOperationResponse<List<ServerWorkflowLibrary>>))]
    [KnownType(typeof(DataOperationResponse<List<System.Tuple<EntityID, List<GroupInfo>>>>))]
    [KnownType(typeof(DataOperationResponse<List<CADLayoutTemplateInfo>>))]
    [KnownType(typeof(DataOperationResponse<CADLayoutTemplateInfo>))]
    [KnownType(typeof(DataOperationResponse<DependencyInfo>))]
    [KnownType(typeof(DataOperationResponse<PersonalProjectsInfo>))]
    [KnownType(typeof(DataOperationResponse<FormFill>))]
    [Obfuscation(Exclude = true)]
    public class DataOperationResponse<T> : OperationResponse
    {
        /// <summary>
        /// Public data member that holds the result. For reference types it stays null on error
        /// responses and after the id-only constructors.
        /// </summary>
        [DataMemberAttribute] public T data;

        public DataOperationResponse()
        {
        }

        public DataOperationResponse(long client_id) : base(client_id)
        {
        }

        public DataOperationResponse(T data, long client_id) : base(client_id)
        {
            this.data = data;
        }

        /// <summary>
        /// Chains to the two-argument constructor with client id -1. So new
        /// DataOperationResponse&lt;int&gt;(5) holds data 5 and client id -1.
        /// </summary>
        public DataOperationResponse(T data) : this(data, -1)
        {
        }

        /// <summary>
        /// Passes -1 as the client id explicitly. The level, message and code constructor instead
        /// uses the base overload that takes no id.
        /// </summary>
        public DataOperationResponse(string err, string err_code) : base(-1, OperationResponseLevel.Error, err,
            err_code)
        {
        }

        public DataOperationResponse(string err, long client_id, string err_code) : base(client_id,
            OperationResponseLevel.Error, err, err_code)
        {
        }

        public DataOperationResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public DataOperationResponse(string err) : base(-1, OperationResponseLevel.Error, err)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public DataOperationResponse(string err, long client_id) : base(client_id, OperationResponseLevel.Error, err)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public DataOperationResponse(OperationResponseLevel level, string message) : base(level, message)
        {
        }
    }
}
