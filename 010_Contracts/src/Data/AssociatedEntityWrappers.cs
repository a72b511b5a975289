/*
 * Wraps five entity kinds (task, issue ticket, company, project and contact) in AssociatedEntity
 * subclasses so they can be handled through one base type. Each subclass serializes its wrapped
 * object as the assoc_entity data member. It derives the base's ID and type from that object, and
 * GetAssociatedEntityObject returns the same instance untyped for callers that switch on
 * AssociatedEntityType.
 */
using Contracts.Data;
using Contracts.Data.AttachmentStore;
using Contracts.Data.IssueTracking;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class AssociatedTaskEntity : AssociatedEntity
    {
        [DataMember]
        public TaskItem assoc_entity;

        /// <summary>
        /// The ID is read from the wrapped task each time, so it follows later changes to item_id.
        /// When assoc_entity is unset, reading it throws NullReferenceException.
        /// </summary>
        public override EntityID AssociatedEntityID => assoc_entity.item_id;

        public override EntityType AssociatedEntityType => EntityType.Task;

        public override object GetAssociatedEntityObject()
        {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedIssueTicketEntity : AssociatedEntity
    {
        [DataMember]
        public IssueTicket assoc_entity;

        /// <summary>
        /// Reads the ticket's Id property, where the other wrappers read item_id or id.
        /// </summary>
        public override EntityID AssociatedEntityID => assoc_entity.Id;

        public override EntityType AssociatedEntityType => EntityType.IssueTicket;

        public override object GetAssociatedEntityObject()
        {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedCompanyEntity : AssociatedEntity
    {
        [DataMember]
        public CompanyInfo assoc_entity;

        public override EntityID AssociatedEntityID => assoc_entity.id;

        public override EntityType AssociatedEntityType => EntityType.Company;

        public override object GetAssociatedEntityObject()
        {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedProjectEntity : AssociatedEntity
    {
        [DataMember]
        public ProjectInfo assoc_entity;

        public override EntityID AssociatedEntityID => assoc_entity.id;

        public override EntityType AssociatedEntityType => EntityType.Project;

        public override object GetAssociatedEntityObject()
        {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedContactEntity : AssociatedEntity
    {
        [DataMember]
        public ContactInfo assoc_entity;

        public override EntityID AssociatedEntityID => assoc_entity.id;

        public override EntityType AssociatedEntityType => EntityType.Contact;

        public override object GetAssociatedEntityObject()
        {
            return assoc_entity;
        }
    }
}
