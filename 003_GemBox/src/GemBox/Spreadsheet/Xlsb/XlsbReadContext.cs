/*
 * Read state for binary workbooks. On top of the base context, it creates a reference-reading
 * context bound to the target ExcelFile. It also installs a binary external-reference reader that
 * receives this context itself.
 */
using GemBox.Spreadsheet.OpenXml;


namespace GemBox.Spreadsheet.Xlsb
{
	#region XlsbReadContext

	internal class XlsbReadContext : ReadContext
	{
		#region Properties

		public ReferenceReadingContext ReferenceReadingContext { get; set; }

		#endregion

		#region Constructors

		public XlsbReadContext(PackageBuilderBase package, ExcelFile excelFile,
			bool preserveUnsupportedFeatures, LoadStreamingMode streamingMode)
			: base(package, preserveUnsupportedFeatures, streamingMode)
		{
			ReferenceReadingContext = new ReferenceReadingContext(excelFile);
			ExcelReferenceReadContext = new BinaryExternalReferenceReadContext(this);
		}

		#endregion
	}

	#endregion
}
