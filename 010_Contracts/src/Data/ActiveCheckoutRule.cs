/*
 * Holds one checkout rule as a data-contract entity: a CheckoutType, a values string, a
 * description and an active flag. The composite EntityID id is also exposed as separate numeric ID
 * and ServerID properties.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ActiveCheckoutRule : BaseEFEntity, IImportTarget, ISynergyEntity
    {
        #region IBaseContract

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// The getter returns 0 while id is null. The setter builds a new EntityID that keeps the
        /// current ServerID and ServerGUID, so the old id object is replaced rather than edited.
        /// </summary>
        public long id_id
        {
            get { return id != null ? id.ID : 0; }
            set { var val = id ?? new EntityID(); id = new EntityID(value, val.ServerID, val.ServerGUID); }
        }
        public int id_serverid
        {
            get { return id != null ? id.ServerID : 0; }
            set { var val = id ?? new EntityID(); id = new EntityID(val.ID, value, val.ServerGUID); }
        }

		#endregion

		[DataMember]
		public string description { get; set; }

		public EntityType Type { get => EntityType.ActiveCheckoutRule; }

		[DataMember]
		public string values { get; set; }

		[DataMember]
		public CheckoutType checkout_type { get; set; }

		[DataMember]
		public bool active { get; set; }

		public ActiveCheckoutRule()
		{
		}

		public ActiveCheckoutRule(CheckoutType close_type, string val, string desc_name, bool active)
		{
			this.checkout_type = close_type;
			this.description = desc_name;
			this.values = val;
			this.active = active;
		}

		/// <summary>
		/// Returns description as it is, so a rule built with the parameterless constructor prints
		/// null.
		/// </summary>
		public override string ToString()
		{
			return description;
		}
	}
}
