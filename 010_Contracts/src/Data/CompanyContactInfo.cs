/*
 * Is an entity that links a company and a contact by their EntityIDs. Only id is a data member, so
 * data-contract serialization leaves out company_id and contact_id. The constructor sets both link
 * ids to empty EntityIDs, while id starts null.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	[Obfuscation(Exclude = true)]
    public class CompanyContactInfo : BaseEFEntity, IImportTarget
	{
		public CompanyContactInfo()
		{
            company_id = new EntityID();
            contact_id = new EntityID();
        }

        /// <summary>
        /// Reads 0 while id is null. A write replaces id with a new EntityID that keeps the other
        /// two parts.
        /// </summary>
        public long id_id
        {
            get { return id != null ? id.ID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(value, val.ServerID, val.ServerGUID);
            }
        }
        public int id_serverid
        {
            get { return id != null ? id.ServerID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(val.ID, value, val.ServerGUID);
            }
        }
		[DataMember]
		public EntityID id { get; set; }
		public EntityID company_id { get; set; }
		public EntityID contact_id { get; set; }
	}
}
