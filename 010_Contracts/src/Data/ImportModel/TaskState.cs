/*
 * Import-model task state: a named step with a closure flag, a sort position and the task type it
 * belongs to, identified by property or by entity ID.
 */
using Contracts.Expressions;

namespace Contracts.Data.ImportModel
{
    [DataContract]
    [Serializable]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TaskState : AttributedImportEntity, IIdentifyByEntityID, IIdentifyByProperty
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsClosure { get; set; }
        [DataMember]
        public int SortOrder { get; set; }
        [DataMember]
        public string TaskTypeName { get; set; }


        /// <summary>
        /// Only Name is checked, and it is checked for every import action.
        /// </summary>
        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<TaskState>(p => p.Name);
        }
        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// Calling either identify method replaces any identity that was set before.
        /// </summary>
        public void IdentifyByProperty(string property_name)
        {
            Identity = new PropertyIdentity(property_name, this);
        }

        public void IdentifyByEntityID(EntityID entity_id) { Identity = new EntityIDIdentity(entity_id); }
    }
}
