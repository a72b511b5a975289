/*
 * Two data contracts, each naming an output, its change data and its destination folder.
 * ConvertFileInfo points at one source file, while CADPublishData lists the CAD layouts to
 * publish.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class ConvertFileInfo {
		/// <summary>
		/// Each argument is stored as given; the empty constructor leaves all four at their type
		/// defaults.
		/// </summary>
		public ConvertFileInfo( EntityID original_file_id, string converted_name, FileChangeData change_data, EntityID destination_folder_id ) {
			OriginalFileID = original_file_id;
			ConvertedName = converted_name;
			ChangeData = change_data;
			DestinationFolderID = destination_folder_id;
		}
		public ConvertFileInfo() { }

		[DataMember] public EntityID OriginalFileID { get; set; }
		[DataMember] public string ConvertedName { get; set; }
		[DataMember] public FileChangeData ChangeData { get; set; }
		[DataMember] public EntityID DestinationFolderID { get; set; }
	}

	[DataContract]
	public class CADPublishData {
		/// <summary>
		/// The layout list is stored as given, not copied, so the caller and this object share it.
		/// </summary>
		public CADPublishData( string published_name, System.Collections.Generic.List<CADPublishLayout> publish_info, FileChangeData change_data, EntityID destination_folder_id ) {
			PublishedName = published_name;
			PublishLayoutInfo = publish_info;
			ChangeData = change_data;
			DestinationFolderID = destination_folder_id;
		}
		public CADPublishData() { }

		[DataMember] public string PublishedName { get; set; }
		[DataMember] public FileChangeData ChangeData { get; set; }
		[DataMember] public EntityID DestinationFolderID { get; set; }
		[DataMember] public System.Collections.Generic.List<CADPublishLayout> PublishLayoutInfo { get; set; }
	}
}
