/*
 * Is a serializable entity that links a source, flagged by source_is_file, to a target folder and
 * a converter_id. The constructor gives source_id and target_folder_id empty EntityID objects, so
 * they start non-null, while id starts null.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class AutoConverter : BaseEFEntity, IImportTarget
	{
		public AutoConverter()
		{
			source_id = new EntityID();
			target_folder_id = new EntityID();
		}

		#region IBaseContract

		[DataMember]
		public EntityID id { get; set; }

		/// <summary>
		/// The getters return 0 while id is null. The setters replace id with a new EntityID and
		/// carry over the parts they do not set.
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

		#endregion

		[DataMember]
		public EntityID source_id { get; set; }

		[DataMember]
		public bool source_is_file { get; set; }

		[DataMember]
		public EntityID target_folder_id { get; set; }

		[DataMember]
		public long converter_id { get; set; }
	}
}
