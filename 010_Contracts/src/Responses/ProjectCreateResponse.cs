/*
 * Reports the id of a newly created project together with the event id of the request, or an error
 * that has no id.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class ProjectCreateResponse : OperationResponse
    {
        /// <summary>
        /// Public field, serialized under the name project_id.
        /// </summary>
        [DataMember]
        public EntityID project_id;
        public ProjectCreateResponse(EntityID project_id, long event_id) : base(event_id)
        {
            this.project_id = project_id;
        }

        public ProjectCreateResponse(OperationResponseLevel level, string message, string err_code)
            : base(level, message, err_code)
        {
        }


        public ProjectCreateResponse() : base() { }

        
    }
}
