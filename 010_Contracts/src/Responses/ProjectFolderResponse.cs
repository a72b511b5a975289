/*
 * Returns a list of project folders, with or without a client event id, or an error status in
 * which ProjectFolders stays null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using System.Reflection;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class ProjectFolderResponse : OperationResponse
    {
        [DataMember]
        List<ProjectFolder> _project_folders;

        public ProjectFolderResponse() : base() { }

        public ProjectFolderResponse(List<ProjectFolder> project_folders)
            : base()
        {
            // Stores the caller's list itself rather than a copy, so later changes to it show
            // through ProjectFolders.
            _project_folders = project_folders;
        }

        /// <summary>
        /// Error forms without an event id pass 0 to the base.
        /// </summary>
        public ProjectFolderResponse(OperationResponseLevel level, string message, string err_code)
            : base (0, level, message, err_code)
        {
        }

        public ProjectFolderResponse(long event_id, List<ProjectFolder> project_folders)
            : base(event_id)
        {
            _project_folders = project_folders;
        }

        /// <summary>
        /// Any level may be passed; only Ok and Information count as success in the base.
        /// </summary>
        public ProjectFolderResponse(long event_id, OperationResponseLevel level, string message, string err_code)
            : base(event_id, level, message, err_code)
        {
        }


        public List<ProjectFolder> ProjectFolders { get { return _project_folders; } }

        /// <summary>
        /// The obsolete forms leave the error code null, so a failing Message carries no bracketed
        /// code.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public ProjectFolderResponse(OperationResponseLevel level, string message)
            : base (0, level, message) 
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public ProjectFolderResponse(long event_id, OperationResponseLevel level, string message)
            : base(event_id, level, message)
        {
        }
    }
}
