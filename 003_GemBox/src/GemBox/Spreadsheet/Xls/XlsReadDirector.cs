/*
 * Loads an .xls stream into an ExcelFile. It attaches fresh preservation data and, if asked,
 * buffers the whole input so the raw bytes can be kept for a later save. It then sets the
 * decryption password, opens the workbook with HSSF, and hands it to the workbook transformer with
 * a new read context.
 */
using System.IO;
using External.NPOI.HSSF;
using External.NPOI.HSSF.Model;
using External.NPOI.HSSF.Record.Crypto;
using External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsReadDirector
	{
		private Stream inputStream;

		private readonly ExcelFile targetFile;
		private readonly XlsLoadOptions loadOptions;

		public XlsReadDirector(Stream inputStream, ExcelFile file, XlsLoadOptions loadOptions)
		{
			this.inputStream = inputStream;
			this.targetFile = file;
			this.loadOptions = loadOptions;
		}

		public void Construct()
		{
			var preservationData = new XlsPreservationData();
			this.targetFile.Preservation = preservationData;

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				// Copying the input into memory lets the same bytes be stored and also parsed from
				// a fresh stream that starts at position zero.
				var bytes = StreamCopier.AsMemoryStream(this.inputStream).ToArray();
				this.inputStream = new MemoryStream(bytes);
				preservationData.Data = bytes;
			}

			Biff8EncryptionKey.CurrentUserPassword = this.loadOptions.Password;

			HSSFWorkbook sourceWorkbook;

			try
			{
				sourceWorkbook = new HSSFWorkbook(this.inputStream);
			}
			catch (OldExcelFormatException)
			{
				// An older binary format that HSSF rejects is reported as a SpreadsheetException.
				throw new SpreadsheetException(StringTable.GetLabel(-535157513));
			}

			// Preservation is dropped for encrypted files, so no stored bytes are reused when
			// saving.
			if (sourceWorkbook.WasEncrypted)
				this.targetFile.Preservation = null;

			XlsReadContext context = new XlsReadContext(sourceWorkbook, targetFile, loadOptions);
			WorkbookReadTransformer.Transfer(sourceWorkbook, targetFile, context);
		}
	}
}
