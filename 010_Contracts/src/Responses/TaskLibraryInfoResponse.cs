/*
 * Returns a list of ServerTaskLibrary as an OperationResponse. Only the list constructor sets it,
 * storing the caller's list without copying. The error constructors set the Error level and leave
 * Tasks null.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class TaskLibraryInfoResponse : OperationResponse
    {
        [DataMemberAttribute] private List<ServerTaskLibrary> _tasks;

        /// <summary>
        /// Goes through the base parameterless constructor, so no event id is passed.
        /// </summary>
        public TaskLibraryInfoResponse(List<ServerTaskLibrary> tasks)
        {
            _tasks = tasks;
        }

        public TaskLibraryInfoResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code)
        {
        }

        public TaskLibraryInfoResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }

        public TaskLibraryInfoResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public TaskLibraryInfoResponse(string err) : base(OperationResponseLevel.Error, err)
        {
        }

        public List<ServerTaskLibrary> Tasks => _tasks;
    }
}
