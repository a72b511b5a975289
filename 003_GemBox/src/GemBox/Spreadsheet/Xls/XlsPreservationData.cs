/*
 * Holds what a loaded .xls keeps for a later save. It stores the raw file bytes, a cache from
 * style overrides to HSSF style indices, defined names, and HSSF formula records keyed by
 * worksheet and then by cell name. XlsReadDirector stores the bytes here, and XlsWriteDirector
 * reopens them when saving.
 */
using System.Collections.Generic;
using External.NPOI.HSSF.Record.Aggregates;
using External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsPreservationData
	{
		public byte[] Data { get; set; }

		public Dictionary<StyleOverrides, short> PreservedStyleCache { get; } = new Dictionary<StyleOverrides, short>();

		public List<HSSFName> DefinedNames { get; } = new List<HSSFName>();

		Dictionary<ExcelWorksheet, IDictionary<string, FormulaRecordAggregate>> PreservedFormulas =
			new Dictionary<ExcelWorksheet, IDictionary<string, FormulaRecordAggregate>>();

		/// <summary>
		/// Creates the per-sheet map on first use; a second record for the same cell replaces the
		/// first.
		/// </summary>
		public void AddPreservedFormula(ExcelWorksheet sheet, string cellName, FormulaRecordAggregate record)
		{
			if (!this.PreservedFormulas.ContainsKey(sheet))
				this.PreservedFormulas[sheet] = new Dictionary<string, FormulaRecordAggregate>();

			this.PreservedFormulas[sheet][cellName] = record;
		}

		public bool HasPreservedFormula(ExcelWorksheet sheet, string cellName)
		{
			return this.GetPreservedFormula(sheet, cellName) != null;
		}

		/// <summary>
		/// Returns null when either the sheet or the cell has no entry; HasPreservedFormula relies
		/// on this.
		/// </summary>
		public FormulaRecordAggregate GetPreservedFormula(ExcelWorksheet sheet, string cellName)
		{
			if (!this.PreservedFormulas.TryGetValue(sheet, out IDictionary<string, FormulaRecordAggregate> sheetPreservedFormulas))
				return null;

			if (!sheetPreservedFormulas.TryGetValue(cellName, out FormulaRecordAggregate result))
				return null;

			return result;
		}
	}
}
