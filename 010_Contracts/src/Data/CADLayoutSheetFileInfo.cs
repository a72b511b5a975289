/*
 * Adds a sheet number string to the file-and-layout pair. The empty constructor leaves it null.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class CADLayoutSheetFileInfo : CADLayoutFileInfo {
		[DataMember] public string SheetNumber { get; set; }

		public CADLayoutSheetFileInfo( FileInfo file_info, string layout_name, string sheet_number ) : base( file_info, layout_name ) {
			this.SheetNumber = sheet_number;
		}

		public CADLayoutSheetFileInfo() { }
	}
}
