using System;
using System.Collections.ObjectModel;
namespace GemBox.Spreadsheet
{
	/// <summary>
	/// <para>
	/// Represents a collection of <see cref="T:GemBox.Spreadsheet.CellRange" /> objects.
	/// </para>
	/// </summary>
	/// <remarks>
	/// <para>
	/// For the <see cref="T:GemBox.Spreadsheet.ConditionalFormatting" /> and <see cref="T:GemBox.Spreadsheet.DataValidation" /> objects,
	/// this object is used to specify the cells to which the objects applies to.
	/// </para>
	/// </remarks>
	/// <example>
	/// Use the following code to delete all applied <see cref="T:GemBox.Spreadsheet.ConditionalFormatting" /> objects.
	/// <code>
	/// // If using Professional version, put your serial key below.
	/// SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
	/// 
	/// // Load an Excel file.
	/// // You can also load CSV, HTML, ODS, and XLSB files.
	/// ExcelFile file = ExcelFile.Load("Input.xlsx");
	/// 
	/// // Delete all applied ConditionalFormatting objects from every ExcelWorksheet.
	/// foreach (ExcelWorksheet ws in file.Worksheets)
	///     ws.ConditionalFormattings.Clear();
	/// 
	/// // Save the Excel file.
	/// file.Save("Output.xlsx");
	/// </code>
	/// Use the following code to delete <see cref="T:GemBox.Spreadsheet.ConditionalFormatting" /> objects that are applied to the specific <see cref="T:GemBox.Spreadsheet.CellRange" />.
	/// <code>
	/// // If using Professional version, put your serial key below.
	/// SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
	/// 
	/// // Load an Excel file.
	/// // You can also load CSV, HTML, ODS, and XLSB files.
	/// ExcelFile file = ExcelFile.Load("Input.xlsx");
	/// ExcelWorksheet ws = file.Worksheets[0];
	/// 
	/// // Specify the cell range.
	/// CellRange range = ws.Cells.GetSubrange("A1", "A5");
	/// 
	/// // Delete ConditionalFormattings that are applied to that cell range.
	/// ws.ConditionalFormattings.Clear(range);
	/// 
	/// // Save the Excel file.
	/// file.Save("Output.xlsx");
	/// </code>
	/// </example>
	/// <seealso cref="T:GemBox.Spreadsheet.ConditionalFormatting" />
	/// <seealso cref="T:GemBox.Spreadsheet.ConditionalFormattingCollection" />
	/// <seealso cref="T:GemBox.Spreadsheet.DataValidation" />
	/// <seealso cref="T:GemBox.Spreadsheet.DataValidationCollection" />
	/// <seealso cref="T:GemBox.Spreadsheet.CellRange" />
	public sealed class CellRangeCollection : Collection<CellRange>
	{
		internal CellRangeCollection()
		{
		}

		/// <summary>
		/// Copies every range of the given collection onto the given worksheet, keeping their
		/// order; an empty source yields an empty collection.
		/// </summary>
		internal CellRangeCollection(CellRangeCollection ranges, ExcelWorksheet worksheet)
		{
			foreach (CellRange range in ranges)
			{
				// Add goes through InsertItem, so each copied range passes the same null check as
				// any other entry.
				Add(CopyToWorksheet(range, worksheet));
			}
		}

		/// <summary>
		/// Rebuilds the range on the target worksheet from the same first and last row and column
		/// indices, so a range A2:C4 on the source sheet becomes A2:C4 on the target; only the
		/// position carries over, not the source sheet.
		/// </summary>
		private static CellRange CopyToWorksheet(CellRange range, ExcelWorksheet worksheet)
		{
			return worksheet.Cells.GetSubrangeAbsolute(range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, range.LastColumnIndex);
		}

		/// <summary>
		/// <para>
		/// Initializes a new instance of the <see cref="T:GemBox.Spreadsheet.CellRange" /> class
		/// and adds it to the list of ranges denoted by the specified string.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// See the remarks section of the <see cref="M:GemBox.Spreadsheet.CellRangeCollection.Add(GemBox.Spreadsheet.ExcelWorksheet,System.String)" />
		/// method for details about the format of the range string.
		/// </para>
		/// </remarks>
		/// <param name="worksheet">
		/// The worksheet.
		/// </param>
		/// <param name="cellReference">
		/// The cell range of this <see cref="T:GemBox.Spreadsheet.CellRange" />.
		/// </param>
		/// <returns>
		/// The <see cref="T:GemBox.Spreadsheet.CellRange" /> object corresponding to the given string reference.
		/// </returns>
		public CellRange Add(ExcelWorksheet worksheet, string cellReference)
		{
			ArgumentGuard.ThrowIfNull(worksheet, StringTable.GetLabel(-535626133));
			ArgumentGuard.ThrowIfNull(cellReference, StringTable.GetLabel(-535524056));
			// The null check above already covers null, so this only rejects an empty reference,
			// with an ArgumentException instead of an ArgumentNullException.
			if (string.IsNullOrEmpty(cellReference))
			{
				throw new ArgumentException(StringTable.GetLabel(-535524004), StringTable.GetLabel(-535523975));
			}
			// The reference is parsed by the worksheet's cells; if parsing throws, nothing has
			// been added to the collection yet.
			CellRange val = worksheet.Cells.GetSubrange(cellReference);
			// Calls the base Add so the range is stored through InsertItem and keeps the null
			// rule, and the same object is returned to the caller.
			base.Add(val);
			return val;
		}

		/// <summary>
		/// Every insertion path of Collection, including Add and Insert, ends here, so null ranges
		/// can never enter the collection.
		/// </summary>
		protected override void InsertItem(int index, CellRange item)
		{
			ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
			base.InsertItem(index, item);
		}

		/// <summary>
		/// Replacing an entry by index is guarded the same way, so the indexer cannot store null
		/// either.
		/// </summary>
		protected override void SetItem(int index, CellRange item)
		{
			ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
			base.SetItem(index, item);
		}
	}
}
