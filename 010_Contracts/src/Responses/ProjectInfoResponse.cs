/*
 * Returns project information as a list. The list starts empty, so ProjectInfo is non-null after
 * any constructor unless the setter assigns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class ProjectInfoResponse : OperationResponse
    {
        [DataMember]
        List<ProjectInfo> _info = new List<ProjectInfo>();

        public ProjectInfoResponse() : base() { }
        /// <summary>
        /// A null item is added as a null element.
        /// </summary>
        public ProjectInfoResponse(ProjectInfo info) : base() { _info.Add(info); }
        /// <summary>
        /// Copies the elements into the owned list; a null list makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public ProjectInfoResponse(List<ProjectInfo> info) : base() { _info.AddRange(info); }

        public ProjectInfoResponse(OperationResponseLevel level, string message, string err_code)
            : base(level, message, err_code)
        {
        }

        public List<ProjectInfo> ProjectInfo { get { return _info; } set { _info = value; } }
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public ProjectInfoResponse(OperationResponseLevel level, string message)
            :base (level, message) 
        {
        }
    }
}
