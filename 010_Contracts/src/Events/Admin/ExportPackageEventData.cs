/*
 * Describes a package export: which entities to include for each data type, optional exclusions
 * for each entity type, a server path, parameters, and whether to download afterwards.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ExportPackageEventData : EventData
	{
		/// <summary>
		/// Starts as an empty dictionary when the object is built in code, so callers can add
		/// entries at once.
		/// </summary>
		[DataMember]
		public Dictionary<PackageDataType, HashSet<EntityID>> data_to_export = new
			Dictionary<PackageDataType, HashSet<EntityID>>();

		/// <summary>
		/// Unlike data_to_export, this starts as null, so code that reads it has to allow for no
		/// exclusions being given.
		/// </summary>
		[DataMember]
		public Dictionary<EntityType, HashSet<EntityID>> exclusions = null;

		[DataMember]
		public string server_export_path = "";

		[DataMember]
		public PackageParameters parameters;

		[DataMember]
		public bool download_after;
	}
}
