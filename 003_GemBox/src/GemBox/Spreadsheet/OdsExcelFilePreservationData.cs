namespace GemBox.Spreadsheet
{
	using System.Xml;
    using System.Drawing.Imaging;

	/// <summary>
	/// Specifies the file data associated with an ODS excel file.
	/// </summary>
	internal class OdsExcelFilePreservationData
	{
		/// <summary>
		/// Specifies the document from /meta.xml file.
		/// </summary>
		public XmlDocument MetaDocument;

		// ============================================================
		// Constructor(s) region.

		/// <summary>
		/// Initializes a new instance of the <see cref="OdsExcelFilePreservationData"/> class.
		/// </summary>
		public OdsExcelFilePreservationData()
		{
		}
	}
}
