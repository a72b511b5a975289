/*
 * Keeps XLS preservation data, stored in the Tag of a workbook or worksheet, in step when sheets
 * are copied, referenced or removed. The workbook data pairs an external-sheet list of sheet and
 * supbook indexes with a list of flags marking which supbooks refer to the workbook itself. The
 * reference helpers treat an entry as a local worksheet only when its supbook index is in range
 * and flagged. AddExternalSheetReference creates the workbook data on demand, while the other
 * helpers do nothing or return null when it is missing.
 */
#pragma warning disable
using System;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet.Xls;
using GemBox.IO;

namespace GemBox.Spreadsheet
{

	internal static class XlsUtilities
	{
		public const int StartFormatIndex = 164;
		public static void ParseFormulaString(ExcelWorksheet excelWorksheet, string value)
		{
			Xls.XlsCellFormula.ConvertFromFormulaString(excelWorksheet, value);
		}
		/// <summary>
		/// Copies preserved global records from the origin workbook into the target, passing a
		/// value from Class15.smethod_0 to CopyRecords; it returns without change when the origin
		/// has no preserved records or the target's Tag is not XLS data.
		/// </summary>
		public static void CopyDrawings(ExcelFile excelFileOrigin, ExcelFile excelFileTarget)
		{
			var xlsOriginPreservationData = excelFileOrigin.Tag as XlsExcelFilePreservationData;
			var originGlobalRecords = xlsOriginPreservationData != null ? xlsOriginPreservationData.PreservedGlobalRecords : null;
			if (originGlobalRecords == null)
				return;

			var xlsTargetPreservationData = excelFileTarget.Tag as XlsExcelFilePreservationData;
			if (xlsTargetPreservationData != null)
			{
				// The target record container is created on first use so CopyRecords has a
				// destination.
				if (xlsTargetPreservationData.PreservedGlobalRecords == null)
					xlsTargetPreservationData.PreservedGlobalRecords = new Xls.PreservedRecords();

				xlsTargetPreservationData.PreservedGlobalRecords.CopyRecords(originGlobalRecords, Class15.smethod_0(-1943118596));
			}
		}

		/// <summary>
		/// The record writes itself through a BinaryWriter over a memory stream, and ToArray
		/// returns all bytes written.
		/// </summary>
		public static byte[] ConvertXlsRecordToBytes(Xls.Records.XLSRecord xlsrecord)
		{
			using (var stream = new System.IO.MemoryStream())
			{
				var writer = new System.IO.BinaryWriter(stream);

				xlsrecord.Write(writer);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// The copy gets its own PreservedRecords built from the source's, and IsSelected is
		/// cleared from the window options so the new sheet starts unselected.
		/// </summary>
		public static void CopyWorksheetPreservationData(ExcelWorksheet excelWorksheet, ExcelWorksheet newExcelWorksheet)
		{
			var xlsWorksheetData = excelWorksheet.Tag as XlsExcelWorksheetPreservationData;

			if (xlsWorksheetData != null)
				newExcelWorksheet.Tag = new XlsExcelWorksheetPreservationData
											{
												PreservedWorksheetRecords = xlsWorksheetData.PreservedWorksheetRecords != null ? new PreservedRecords(xlsWorksheetData.PreservedWorksheetRecords) : null,
												WSBoolOpt = xlsWorksheetData.WSBoolOpt,
												WindowOptions = xlsWorksheetData.WindowOptions & ~WorksheetWindowOptions.IsSelected
											};
		}

		/// <summary>
		/// Returns the external-sheet index for the named worksheet, reusing an entry with the same
		/// sheet index and a flagged supbook, or appending one; with three non-matching entries the
		/// new one gets index 3. Returns 0 when no worksheet has the name.
		/// </summary>
		public static ushort AddExternalSheetReference(ExcelFile excelFile, string wordName)
		{
			var preservationData = excelFile.Tag as XlsExcelFilePreservationData;
			if (preservationData == null)
				excelFile.Tag = preservationData = new XlsExcelFilePreservationData();

			var worksheet = excelFile.Worksheets.Find(wordName);
			if (worksheet != null)
			{
				var sheetNo = (ushort)worksheet.Index;

				for (var i = 0; i < preservationData.ExternalSheetIndexesList.Count; i++)
				{
					var si = preservationData.ExternalSheetIndexesList[i];
					if (si.SheetIndex == sheetNo && si.SupbookIndex < preservationData.SupBookSelfReferencingLinks.Count
						&& preservationData.SupBookSelfReferencingLinks[si.SupbookIndex])
						return (ushort)i;
				}

				// A new entry uses the first flagged supbook, or 0 when none is flagged.
				ushort selfReferencingSupbook = 0;
				for (var i = 0; i < preservationData.SupBookSelfReferencingLinks.Count; i++)
				{
					if (preservationData.SupBookSelfReferencingLinks[i])
					{
						selfReferencingSupbook = (ushort)i;
						break;
					}
				}

				preservationData.ExternalSheetIndexesList.Add(new SheetIndexes(sheetNo, selfReferencingSupbook));
				return (ushort)(preservationData.ExternalSheetIndexesList.Count - 1);
			}

			return 0;
		}

		/// <summary>
		/// Decrements SheetIndex on self-referencing entries whose index is past the given
		/// worksheet's; with index 2, an entry for sheet 5 becomes 4 while one for sheet 2 is left
		/// as is.
		/// </summary>
		public static void UpdateExternalSheetReferences(ExcelFile excelFile, ExcelWorksheet excelWorksheet)
		{
			var preservationData = excelFile.Tag as XlsExcelFilePreservationData;
			if (preservationData != null)
			{
				var index = (ushort)excelWorksheet.Index;
				for (var i = 0; i < preservationData.ExternalSheetIndexesList.Count; i++)
				{
					var sheetIndex = preservationData.ExternalSheetIndexesList[i];

					if (sheetIndex.SheetIndex > index && sheetIndex.SupbookIndex < preservationData.SupBookSelfReferencingLinks.Count
						&& preservationData.SupBookSelfReferencingLinks[(int)sheetIndex.SupbookIndex])
						sheetIndex.SheetIndex--;
				}
			}
		}

		/// <summary>
		/// Maps an external-sheet index to a worksheet name, returning null for an out-of-range
		/// index, an unflagged supbook or a sheet index beyond the worksheet count.
		/// </summary>
		public static string GetSheetNameFromReference(ExcelFile excelFile, ushort externSheetIndex)
		{
			var preservationData = excelFile.Tag as XlsExcelFilePreservationData;
			if (preservationData != null && externSheetIndex < preservationData.ExternalSheetIndexesList.Count)
			{
				var sheetIndex = preservationData.ExternalSheetIndexesList[externSheetIndex];

				if (sheetIndex.SupbookIndex < preservationData.SupBookSelfReferencingLinks.Count
					&& preservationData.SupBookSelfReferencingLinks[sheetIndex.SupbookIndex])
				{
					var index = sheetIndex.SheetIndex;
					if (index < excelFile.Worksheets.Count)
					{
						return excelFile.Worksheets[index].Name;
					}
				}
			}

			return null;
		}
	}
}
