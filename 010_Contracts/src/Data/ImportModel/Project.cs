/*
 * Import-model project and its notes, with the fields, child collections and identity choices used
 * when projects are brought in. A Project holds nested notes, tasks, folders, associations and
 * sub-projects. It can be identified by property, entity ID, attribute or job path. Each Identify
 * call replaces Identity, so the last call wins.
 */
using Contracts.Expressions;

namespace Contracts.Data.ImportModel
{
    /// <summary>
    /// IsReference = true makes DataContractSerializer keep object references, so an object reached
    /// twice, such as a project shared within the Projects tree, is written once and then
    /// referenced.
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Project : AttributedImportEntity, IAssociable, IIdentifyByAttribute, IIdentifyByEntityID
    {
        /// <summary>
        /// All five lists start empty rather than null, so importers can add children straight
        /// away.
        /// </summary>
        public Project()
        {
            this.Associations = new List<Association>();
            this.Notes = new List<ProjectNote>();
            this.Tasks = new List<Task>();
            this.Folders = new List<Folder>();
            this.Projects = new List<Project>();
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public List<ProjectNote> Notes { get; set; }
        [DataMember]
        public List<Association> Associations { get; set; }
        [DataMember]
        public List<Task> Tasks { get; set; }
        [DataMember]
        public List<Folder> Folders { get; set; }
        [DataMember]
        public List<Project> Projects { get; set; }

        /// <summary>
        /// Name is checked only on Edit; other actions pass with no required fields here.
        /// </summary>
        protected override void ValidateRequiredFields(ImportAction action)
        {
            if (action == ImportAction.Edit)
            {
                this.IsRequired<Project>(p => p.Name);
            }
            
        }

        public override string ToString()
        {
            return Name;
        }

        public void IdentifyByProperty(string property_name)
        {
            Identity = new PropertyIdentity(property_name, this);
        }


        public void IdentifyByEntityID(EntityID entity_id) { Identity = new EntityIDIdentity(entity_id); }
        public void IdentifyByAttribute(IAttribute attrib)
        {
            Identity = new AttributeIdentity(attrib, this);
        }

        public void IdentifyByPath(string job_path)
        {
            Identity = new PathIdentity(job_path);
        }
    }

    /// <summary>
    /// A note can be identified only by a property, and its required fields are checked whatever
    /// the action.
    /// </summary>
    [Serializable]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProjectNote : ImportEntity, IIdentifyByProperty
    {
        public string Subject { get; set; }
        public Contact From { get; set; }
        public string Body { get; set; }
        public string ExternalID { get; set; }
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// All five fields are checked for every import action, not only for edits.
        /// </summary>
        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<ProjectNote>(n => n.Subject);
            this.IsRequired<ProjectNote>(n => n.Body);
            this.IsRequired<ProjectNote>(n => n.From);
            this.IsRequired<ProjectNote>(n => n.ExternalID);
            this.IsRequired<ProjectNote>(n => n.CreatedDate);
        }

        public override string ToString()
        {
            return Subject;
        }

        public void IdentifyByProperty(string property_name)
        {
            Identity = new PropertyIdentity(property_name, this);
        }
    }
}
