/*
 * Serializable action made up of an id, a TaskActionMode and a second id, action_data_id.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class TaskAction
    {
        [DataMember]
        public EntityID id;

        [DataMember]
        public TaskActionMode action_mode;

        [DataMember]
        public EntityID action_data_id;
    }
}
