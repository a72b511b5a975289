/*
 * Describes a file-structure export of one project: flags for all versions and deleted files,
 * recursion (on by default) and an output directory.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class ExportProjectFileStructureEventData : EventData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public bool all_file_versions;

		[DataMember]
		public bool deleted_files;

		[DataMember]
		public bool recursive = true;

		[DataMember]
		public string output_dir = "";
	}
}
