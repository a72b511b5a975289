/*
 * Pairs a file with the name of one layout inside it. It serializes as a data contract, and JSON
 * goes through a custom converter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data {
	[DataContract]
	[JsonConverter( typeof( Converters.CADLayoutFileInfoJsonConverter ) )]
	public class CADLayoutFileInfo {
		public CADLayoutFileInfo( FileInfo file_info, string layout_name ) {
			this.FileInfo = file_info;
			this.LayoutName = layout_name;
		}

		public CADLayoutFileInfo() { }

		[DataMember] public FileInfo FileInfo { get; set; }
		[DataMember] public string LayoutName { get; set; }
	}
}
