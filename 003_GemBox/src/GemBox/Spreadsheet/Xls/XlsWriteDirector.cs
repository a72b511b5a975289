/*
 * Saves an ExcelFile as .xls. When the file carries bytes kept from an .xls load, the constructor
 * reopens them as an HSSF workbook and trims it; otherwise it starts an empty workbook. Construct
 * then copies the model into that workbook and writes it to the output stream.
 */
using System.IO;
using External.NPOI.HSSF.Model;
using External.NPOI.HSSF.Record;
using External.NPOI.HSSF.Record.Aggregates;
using External.NPOI.HSSF.UserModel;
using External.NPOI.HSSF.Util;
using External.NPOI.SS.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsWriteDirector
	{
		private ExcelFile file;
		private Stream outputStream;
		private HSSFWorkbook poiWorkbook;
		private XlsWriteContext writeContext;

		public XlsWriteDirector(ExcelFile file, Stream outputStream, XlsSaveOptions saveOptions)
		{
			this.file = file;
			this.outputStream = outputStream;
			bool withPreservation;
			var data = (file.Preservation as XlsPreservationData)?.Data;
			withPreservation = data != null;
			if (withPreservation)
			{
				this.poiWorkbook = new HSSFWorkbook(new MemoryStream(((XlsPreservationData)file.Preservation).Data));
				PreservationHelper.RemoveMembersNotNecessaryForPreservation(this.poiWorkbook);
			}
			else
				this.poiWorkbook = new HSSFWorkbook();

			// The last argument is true whenever the file has XlsPreservationData, even without
			// stored bytes. The preservation flag, by contrast, is true only when the bytes are
			// present.
			this.writeContext = new XlsWriteContext(file, this.poiWorkbook, saveOptions, withPreservation, file.Preservation is XlsPreservationData);
		}

		public void Construct()
		{
			WorkbookWriteTransformer.Transfer(this.file, this.poiWorkbook, this.writeContext);
			this.poiWorkbook.Write(this.outputStream);
		}
	}
}
