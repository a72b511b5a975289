/*
 * Write state for binary workbooks. It adds a reference-writing context built from the ExcelFile
 * and its preserved binary part. The preserved part is null when the file's Tag holds no such
 * part.
 */
using GemBox.OpenXml.IO.Packaging;
using GemBox.Spreadsheet.OpenXml;


namespace GemBox.Spreadsheet.Xlsb
{
	#region XlsbWriteContext

	internal class XlsbWriteContext : WriteContext
	{
		#region Properties

		public ReferenceWritingContext ReferenceWritingContext { get; set; }

		#endregion

		#region Constructors

		public XlsbWriteContext(PackageBuilderBase package, ExcelFile excelFile,
			Preservation.PreservedBinaryWorkbookPart preservation,
			WriteOptions options, SpreadsheetProgressTracker progressTracker)
			: base(package, excelFile, preservation, options, progressTracker)
		{
			ReferenceWritingContext = new ReferenceWritingContext(excelFile, preservation);
		}

		#endregion
	}

	#endregion
}
