/*
 * Returns a folder EntityID and its ProjectInfo as an OperationResponse. No constructor sets them;
 * callers assign the public fields after construction. The string constructors build responses at
 * the Error level.
 */
using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class ConnectToURIFolderResponse : OperationResponse
    {
        /// <summary>
        /// Public data members are serialized under their field names, so renaming folder_id or
        /// proj_info changes the serialized form.
        /// </summary>
        [DataMemberAttribute] public EntityID folder_id;
        [DataMemberAttribute] public ProjectInfo proj_info;

        public ConnectToURIFolderResponse()
        {
        }

        public ConnectToURIFolderResponse(string err, string err_code) : base(OperationResponseLevel.Error, err,
            err_code)
        {
        }

        public ConnectToURIFolderResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ConnectToURIFolderResponse(string err) : base(OperationResponseLevel.Error, err)
        {
        }
    }
}
