/*
 * Names one layout to publish: the source file's ID, the layout name inside that file, and the
 * publish settings applied to it, all serializable as a data contract.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class CADPublishLayout {
		public CADPublishLayout( EntityID source_file_id, string layout_name, CADPublishSettings settings ) {
			SourceFileID = source_file_id;
			SourceLayoutName = layout_name;
			Settings = settings;
		}
		public CADPublishLayout() {}
		[DataMember] public EntityID SourceFileID { get; set; }
		[DataMember] public string SourceLayoutName { get; set; }
		[DataMember] public CADPublishSettings Settings { get; set; }
	}
}
