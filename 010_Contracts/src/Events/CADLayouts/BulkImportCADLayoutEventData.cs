/*
 * Requests a bulk import of CAD layouts for a list of file ids, using one layout template and an
 * attribute name prefix.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.CADLayouts
{
	[DataContract]
	public class BulkImportCADLayoutEventData : EventData
	{
		[DataMember]
		public List<EntityID> file_ids;

		[DataMember]
		public EntityID layout_template_id;

		[DataMember]
		public string attribute_prefix;
	}


}
