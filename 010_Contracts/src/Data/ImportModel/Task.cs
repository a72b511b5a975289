/*
 * Import-model task with name, description, progress, priority, people, dates, state and task-type
 * name; it is validated before import and identified only by attribute.
 */
using Contracts.Expressions;

namespace Contracts.Data.ImportModel
{
    [DataContract]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Task : AttributedImportEntity, IAssociable, IIdentifyByAttribute
    {
        /// <summary>
        /// Only Associations is created here; the contacts, dates, state and priority keep their
        /// defaults until they are set.
        /// </summary>
        public Task()
        {
            Associations = new List<Association>();
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public List<Association> Associations { get; set; }
        /// <summary>
        /// Null means no progress was given; otherwise any int is accepted, since nothing here
        /// limits the range.
        /// </summary>
        [DataMember]
        public int? Progress { get; set; }
        [DataMember]
        public TaskPriority Priority { get; set; }
        [DataMember]
        public Contact CreatedBy { get; set; }
        [DataMember]
        public Contact Assignee { get; set; }
        [DataMember]
        public DateTime? StartDate { get; set; }
        [DataMember]
        public DateTime? DueDate { get; set; }
        [DataMember]
        public TaskState State { get; set; }
        [DataMember]
        public string TaskTypeName { get; set; }

        /// <summary>
        /// Name, Description and CreatedBy are checked for every action, whereas Project checks
        /// only Name and only on Edit.
        /// </summary>
        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<Task>(p => p.Name);
            this.IsRequired<Task>(p => p.Description);
            this.IsRequired<Task>(p => p.CreatedBy);
        }

        public override string ToString()
        {
            return Name;
        }

        public void IdentifyByAttribute(IAttribute attrib)
        {
            Identity = new AttributeIdentity(attrib, this);
        }

    }
}
