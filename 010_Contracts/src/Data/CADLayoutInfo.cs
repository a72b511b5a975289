/*
 * Describes a CAD layout: its id, name, order, creator, an inherit flag and a list of attributes.
 * The id property is only an alias for the serialized layout_id field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class CADLayoutInfo : IHasAttributes, IImportTarget, ISynergyEntity
	{
		#region IBaseContract

		[DataMember]
		public EntityID layout_id;

		public EntityID id { get { return layout_id; } set { layout_id = value; } }

		#endregion
		[DataMember]
		public string layout_name;

		[DataMember]
		public int layout_order;

		public EntityType Type { get => EntityType.CADLayout; }

		[DataMember]
		public EntityID created_by_id;

		[DataMember]
		public bool inherit_empty_values_from_above;

		[DataMember]
		public List<AttributeInfo> attributes { get; set; }

		/// <summary>
		/// Copies only the name and the attributes, calling CopyWithNewValue on each attribute. The
		/// id, order, creator and inherit flag stay at their defaults, and a null attributes list
		/// stays null.
		/// </summary>
		public CADLayoutInfo Copy()
		{
			var c = new CADLayoutInfo();

			c.layout_name = this.layout_name;
			if (this.attributes != null)
				c.attributes = new List<AttributeInfo>(
					this.attributes.Select(x => x.CopyWithNewValue()));
			return c;
		}
	}
}
