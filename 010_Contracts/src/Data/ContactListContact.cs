/*
 * Link record joining one contact to one contact list by their EntityIDs, with its own composite
 * id exposed as flat id_id and id_serverid values.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ContactListContact : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// Both link ids start as empty EntityIDs rather than null, but id itself stays null until
        /// set.
        /// </summary>
        public ContactListContact()
        {
            this.contact_list_id = new EntityID();
            this.contact_id = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }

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
        /// A null id reads as 0. The setter keeps ID and ServerGUID and replaces only the server
        /// part.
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
        public EntityID contact_list_id { get; set; }

        [DataMember]
        public EntityID contact_id { get; set; }
    }
}
