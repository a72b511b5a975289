/*
 * Returns the EntityID of a plugin together with the event id as an OperationResponse. The level
 * constructor is for errors and leaves plugin_id at its default.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class UpdateODataAssemblyResponse : OperationResponse
    {
        [DataMemberAttribute] public EntityID plugin_id;

        public UpdateODataAssemblyResponse(EntityID plugin_id, long event_id) : base(event_id)
        {
            this.plugin_id = plugin_id;
        }

        public UpdateODataAssemblyResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public UpdateODataAssemblyResponse()
        {
        }
    }
}
