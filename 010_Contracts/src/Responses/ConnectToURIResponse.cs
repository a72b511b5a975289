/*
 * Returns what a URI resolved to as an OperationResponse: folder and file ids, project info, a
 * project id, a list of folder ids and a path. All of these are public fields that the caller
 * assigns after construction. The constructors only set up the base, with the string ones marking
 * an error.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class ConnectToURIResponse : OperationResponse
    {
        [DataMemberAttribute] public EntityID folder_id;
        [DataMemberAttribute] public ProjectInfo proj_info;
        [DataMemberAttribute] public EntityID file_id;
        [DataMemberAttribute] public EntityID td_project_id;
        /// <summary>
        /// Null unless assigned, as are the other reference fields here.
        /// </summary>
        [DataMemberAttribute] public List<EntityID> folder_ids;
        [DataMemberAttribute] public string path;

        public ConnectToURIResponse()
        {
        }

        public ConnectToURIResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code)
        {
        }

        /// <summary>
        /// Accepts any level, despite the parameter name err.
        /// </summary>
        public ConnectToURIResponse(OperationResponseLevel level, string err, string err_code) : base(level, err,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ConnectToURIResponse(string err) : base(OperationResponseLevel.Error, err)
        {
        }
    }
}
