namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the ods worksheet data associated with a workbook.
	/// </summary>
	internal class OdsSheetPreservationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OdsSheetPreservationData"/> class.
		/// </summary>
		public OdsSheetPreservationData()
		{
		}
	}
}
