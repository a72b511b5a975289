/*
 * Named contact list that belongs to a project, with a creator, attributes and a composite
 * EntityID. Workflows can create it and set it, and it reports EntityType.ContactList. Change
 * tracking sees it through a string built from its name and attributes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Data
{
    [WorkflowCreateable("ContactList")]
    [WorkflowSettable("ContactList")]
    [DataContract]
    public class ContactList : IHasAttributes, IImportTarget, BaseEFEntity, IChangeTrackable, ISynergyEntity
    {
        /// <summary>
        /// created_by and project_id start as empty EntityIDs, while id and attributes stay null.
        /// </summary>
        public ContactList()
        {
            created_by = new EntityID();
            project_id = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// A null id reads as 0. Setting creates an EntityID first so the existing ServerID and
        /// ServerGUID are kept.
        /// </summary>
        public long id_id
        {
            get { return this.id == null ? 0 : this.id.ID; }
            set
            {
                if (this.id == null)
                    this.id = new EntityID();
                this.id = new EntityID(value, this.id.ServerID, this.id.ServerGUID);
            }
        }

        /// <summary>
        /// Replaces only the server part of id and keeps ID and ServerGUID.
        /// </summary>
        public int id_serverid
        {
            get { return this.id == null ? 0 : this.id.ServerID; }
            set
            {
                if (this.id == null)
                    this.id = new EntityID();
                this.id = new EntityID(this.id.ID, value, this.id.ServerGUID);
            }
        }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public EntityID created_by { get; set; }

        [DataMember]
        public EntityID project_id { get; set; }
        
        /// <summary>
        /// Only name and attributes go into the string, so a change of creator or project does not
        /// alter it.
        /// </summary>
        public string ToChangeTrackerString()
        {
            return ChangeTrackerHelper.GetFieldsString(name) +
                   ChangeTrackerHelper.GetAttributesString(attributes);
        }

        #region IHasAttributes Members

        [DataMember]
        public List<AttributeInfo> attributes { get; set; }

        #endregion

        #region ISynergyEntity Members

        public EntityType Type
        {
            get { return EntityType.ContactList; }
        }
        #endregion
    }
}
