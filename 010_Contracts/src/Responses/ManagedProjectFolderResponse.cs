/*
 * Returns a ProjectFolder with a version number as an OperationResponse. Constructors without an
 * event id pass 0 to the base as the event id, while the others forward the given one. Error and
 * parameterless responses leave the folder null and the version at -1.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class ManagedProjectFolderResponse : OperationResponse
    {
        [DataMemberAttribute] private ProjectFolder _folder;
        /// <summary>
        /// -1 remains only when no version was supplied, because only the two folder constructors
        /// overwrite it. Error and parameterless responses therefore report -1.
        /// </summary>
        [DataMemberAttribute] private int _version = -1;

        /// <summary>
        /// Uses event id 0. So new ManagedProjectFolderResponse(folder, 3) carries event id 0 and
        /// version 3.
        /// </summary>
        public ManagedProjectFolderResponse(ProjectFolder folder, int version) : base(0)
        {
            _folder = folder;
            _version = version;
        }

        /// <summary>
        /// Error form with event id 0; use the four-argument overload to pass a real event id.
        /// </summary>
        public ManagedProjectFolderResponse(OperationResponseLevel level, string message, string err_code) : base(0,
            level,
            message, err_code)
        {
        }

        public ManagedProjectFolderResponse(long event_id, ProjectFolder folder, int version) : base(event_id)
        {
            _folder = folder;
            _version = version;
        }

        public ManagedProjectFolderResponse()
        {
        }

        public ManagedProjectFolderResponse(long event_id, OperationResponseLevel level, string message, string err_code) : base(event_id,
            level,
            message, err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ManagedProjectFolderResponse(OperationResponseLevel level, string message) : base(0, level, message)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ManagedProjectFolderResponse(long event_id, OperationResponseLevel level, string message) : base(
            event_id,
            level,
            message)
        {
        }

        public ProjectFolder Folder => _folder;

        public int Version => _version;
    }
}
