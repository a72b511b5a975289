/*
 * Extends a CAD layout with project and folder ids and with lists of included and excluded block
 * names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class CADLayoutTemplateInfo : CADLayoutInfo
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public EntityID folder_id;

		[DataMember]
		public List<string> included_blocks;

		[DataMember]
		public List<string> excluded_blocks;
	}
}
