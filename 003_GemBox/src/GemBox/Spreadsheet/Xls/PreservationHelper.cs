/*
 * Strips layout and extra content from every sheet of an HSSF workbook, then from the workbook
 * itself. RemoveMembersNotNecessaryForPreservation is the entry point: for each sheet it runs a
 * fixed sequence of helpers covering row and column grouping, merges, conditional formats,
 * validations, panes, breaks, some shapes and hyperlinks, and then it deletes all defined names
 * and the company document property.
 */
using GemBox.Spreadsheet.External.NPOI.HPSF;
using GemBox.Spreadsheet.External.NPOI.HSSF.Model;
using GemBox.Spreadsheet.External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class PreservationHelper
	{
		public PreservationHelper()
		{}

		public static void RemoveMembersNotNecessaryForPreservation(HSSFWorkbook workbook)
		{
			for (int i = 0; i < workbook.NumberOfSheets; i++)
			{
				var sheet = (HSSFSheet)workbook.GetSheetAt(i);

				RemoveRows(sheet);
				RemoveColumns(sheet);
				RemoveMergedRanges(sheet);
				RemoveConditionalFormattings(sheet);
				RemoveDataValidations(sheet);
				RemovePanes(sheet);
				RemoveBreaks(sheet);
				RemoveShapes(sheet);
				RemoveHyperlinks(sheet);
			}

			RemoveDefinedNames(workbook);
			RemoveDocumentProperties(workbook);
		}

		private static void RemoveHyperlinks(HSSFSheet sheet)
		{
			sheet.RemoveHyperlinks();
		}

		private static void RemoveDefinedNames(HSSFWorkbook workbook)
		{
			// RemoveName shifts later names down, so index 0 is removed repeatedly until the count
			// reaches zero.
			while (workbook.NumberOfNames > 0)
				workbook.RemoveName(0);
		}

		private static void RemoveDocumentProperties(HSSFWorkbook workbook)
		{
			// The null-conditional access makes this do nothing when the workbook has no summary
			// information or no company entry.
			workbook.DocumentSummaryInformation?.Company?.Delete();
		}

		private static void RemoveShapes(HSSFSheet sheet)
		{
			var drawingPatriarch = (HSSFPatriarch)sheet.DrawingPatriarch;
			if (drawingPatriarch == null)
				return;

			// i advances only when a shape is kept, because removing a shape shifts the next one
			// into slot i.
			for (int i = 0; i < drawingPatriarch.Children.Count;)
			{
				HSSFShape shape = drawingPatriarch.Children[i];
				// Pictures are removed unless they are HSSFObjectData, and comments are removed
				// only when HasPosition is true; all other shapes stay.
				if ((shape is HSSFPicture && !(shape is HSSFObjectData))
					|| (shape is HSSFComment comment && comment.HasPosition))
				{
					drawingPatriarch.RemoveShape(shape);
				}
				else
				{
					i++;
				}
			}
		}

		private static void RemoveBreaks(HSSFSheet sheet)
		{
			sheet.RemoveBreaks();
		}

		private static void RemovePanes(HSSFSheet sheet)
		{
			sheet.RemovePanes();
		}

		private static void RemoveDataValidations(HSSFSheet sheet)
		{
			sheet.ClearDataValidations();
		}

		private static void RemoveConditionalFormattings(HSSFSheet sheet)
		{
			// Counting down keeps the indices of the formats still to be removed valid after each
			// removal.
			for (int i = sheet.SheetConditionalFormatting.NumConditionalFormattings - 1; i >= 0; i--)
				sheet.SheetConditionalFormatting.RemoveConditionalFormatting(i);
		}

		private static void RemoveMergedRanges(HSSFSheet sheet)
		{
			sheet.ClearMergedRegions();
		}

		private static void RemoveColumns(HSSFSheet sheet)
		{
			sheet.UngroupAndUncollapseAllColumns();
		}

		private static void RemoveRows(HSSFSheet sheet)
		{
			sheet.UngroupAndUncollapseAllRows();
		}
	}
}
