/*
 * Builds a Table from one package part and attaches it to a worksheet. Load creates a loader,
 * calls the inherited Read, and returns CreatedTable, which is null when the table was judged
 * invalid. ReadTable parses the root attributes, constructs the table, then dispatches child
 * elements to the column, style-info and extension readers, which fill both the table and the
 * repository. Each column read appends one ColumnStyleSettings entry, so list positions match
 * column positions, which ApplyTableState relies on when it hands preserved data to the table and
 * its columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;

#pragma warning disable 1573, 1591
#nullable disable warnings

// <summary>
// Loads a table of an <see cref="ExcelWorksheet"/> from its package part.
// </summary>
internal sealed class TableLoader : DocumentProcessor
{
	readonly ExcelWorksheet Worksheet;
	readonly TableRepository _Repository;
	/// <summary>
	/// One entry per column read, in the same order as CreatedTable.Columns.
	/// </summary>
	readonly List<TableRepository.ColumnStyleSettings> ColumnStyleSettingsList;
	/// <summary>
	/// Used only for tables without a header row, to make column names unique when they are set
	/// directly.
	/// </summary>
	readonly NameRegistry2 ColumnNames;
	/// <summary>
	/// Set by ReadTable and cleared again when the table is invalid, which makes Load return null
	/// and HasTable false.
	/// </summary>
	Table CreatedTable;

	// <summary>
	// Initializes a new instance of the TableLoader.
	// </summary>
	TableLoader(String zipEntryName, PackageLoadContext loadContext, ExcelWorksheet worksheet)
		: base(zipEntryName, loadContext)
	{
		Worksheet = worksheet;
		_Repository = new TableRepository();
		ColumnStyleSettingsList = new List<TableRepository.ColumnStyleSettings>();
		ColumnNames = new NameRegistry2();
	}

	// <summary>
	// Reads table from a specified package part.
	// </summary>
	public static Table Load(String zipEntryName, PackageLoadContext loadContext, ExcelWorksheet worksheet)
	{
		var reader = new TableLoader(zipEntryName, loadContext, worksheet);
		reader.Read();
		return reader.CreatedTable;
	}

	// <summary>
	// Returns whether a table was created.
	// </summary>
	protected override bool HasTable()
	{
		return CreatedTable != null;
	}

	// <summary>
	// Returns the repository with preserved table data.
	// </summary>
	protected override UniqueItemSet GetTableMetadata()
	{
		return _Repository;
	}

	// <summary>
	// Assigns preserved data to the created table and its columns.
	// </summary>
	protected override void ApplyTableState()
	{
		if (CreatedTable == null)
			return;

		CreatedTable.PreservationRepository = _Repository;

		// Indexes the settings list by column position; this holds because ReadTableColumn adds
		// exactly one entry per column.
		for (var i = 0; i < CreatedTable.Columns.Count; i++)
			CreatedTable.Columns[i].PreservationRepository = ColumnStyleSettingsList[i];
	}

	protected override void LoadFromNode(XElementHandle node)
	{
		ReadTable(node);
	}

	// <summary>
	// Reads the table node.
	// </summary>
	void ReadTable(XElementHandle tableNode)
	{
		var hasAutoFilter = false;
		var isValid = true;
		// A part without this attribute keeps 1, so the table gets a header row.
		byte headerRowCount = 1;

		String tableName = null;
		CellRange range = null;

		foreach (var item in tableNode.Attributes2())
		{
			var key = item.Key;

			// This attribute fills the name only while it is still null, whereas the next one
			// overwrites unconditionally, so when both appear the next one wins in any order.
			if (key == StringTable.GetLabel(-535606557))
			{
				if (tableName == null) tableName = NormalizeTableName(item.Value);
			}
			else if (key == StringTable.GetLabel(-535088041))
			{
				tableName = NormalizeTableName(item.Value);
			}
			else if (key == StringTable.GetLabel(-535051118))
			{
				hasAutoFilter = item.Value == StringTable.GetLabel(-535703666);
			}
			else if (key == StringTable.GetLabel(-535051129))
			{
			}
			else if (key == StringTable.GetLabel(-535688132))
			{
				range = Worksheet.Cells.GetSubrange(item.Value);
			}
			else if (key == StringTable.GetLabel(-535051055))
			{
				// The comparison ignores case; any other value marks the table invalid, but
				// parsing goes on so the table is still built and then discarded.
				if (!String.Equals(item.Value, StringTable.GetLabel(-535626133), StringComparison.OrdinalIgnoreCase))
					isValid = false;
			}
			else if (key == StringTable.GetLabel(-535051092))
			{
				// A non-byte value or one above 1 invalidates the table, e.g. "2" fails the check;
				// a failed parse also leaves headerRowCount at 0, so the discarded table is built
				// without a header row.
				if (!Byte.TryParse(item.Value, out headerRowCount) || headerRowCount > 1)
					isValid = false;
			}
			else if (key == StringTable.GetLabel(-535811653))
			{
				var loadContext = GetLoadContext();
				// A malformed id makes Int32.Parse throw instead of marking the table invalid.
				var id = Int32.Parse(item.Value, CultureInfo.InvariantCulture);
				_Repository.SetId(id);
				loadContext.AddSheetIndex(id);
			}
			else if (!item.Key.StartsWith(StringTable.GetLabel(-535794864), StringComparison.OrdinalIgnoreCase) &&
				!item.Key.StartsWith(StringTable.GetLabel(-535051610), StringComparison.OrdinalIgnoreCase))
			{
				// Keys starting with neither prefix are kept verbatim for preservation; keys with
				// either prefix are dropped.
				_Repository.UnknownAttributes.Add(new KeyValuePair<String, String>(item.Key, item.Value));
			}
		}

		// Create a new Table.
		CreatedTable = new Table(tableName, range, headerRowCount > 0);
		// Set before the children are read; the filter reader below receives the table's current
		// filter object through GetAutoFilterInternal.
		CreatedTable.SetAutoFilterEnabled(hasAutoFilter, false);

		// Children with other names are skipped and not preserved.
		foreach (var item in tableNode.TakeNodes())
		{
			var name = item.GetLocalName();

			if (name == StringTable.GetLabel(-535090025))
			{
				CreatedTable.SetAutoFilter(FilterExporter.ReadAutoFilter(item, Worksheet, true, GetLoadContext().GetParentContext(), CreatedTable.GetAutoFilterInternal()), false);
				continue;
			}

			if (name == StringTable.GetLabel(-535089875))
			{
				CreatedTable.SetSortState(FilterExporter.ReadSortState(item, Worksheet, true, GetLoadContext().GetParentContext()));
				continue;
			}

			if (name == StringTable.GetLabel(-535051071))
			{
				ReadTableColumns(item);
				continue;
			}

			if (name == StringTable.GetLabel(-535051020))
			{
				ReadTableStyleInfo(item);
				continue;
			}

			if (name == StringTable.GetLabel(-535091187))
			{
				ReadTableExtLst(item);
			}
		}

		// An invalid table is still fully built but goes to the worksheet's discarded list, and
		// clearing CreatedTable makes ApplyTableState and HasTable treat it as absent.
		if (isValid)
		{
			Worksheet.Tables.AddInternal(CreatedTable);
			return;
		}

		Worksheet.GetDiscardedTables().AddInternal(CreatedTable);
		CreatedTable = null;
	}

	void ReadTableColumns(XElementHandle tableColumnsNode)
	{
		foreach (var item in tableColumnsNode.TakeNodes())
		{
			if (item.GetLocalName() == StringTable.GetLabel(-535051239))
				ReadTableColumn(item);
		}
	}

	void ReadTableColumn(XElementHandle tableColumnNode)
	{
		var column = new TableColumn(CreatedTable);
		CreatedTable.Columns.AddInternal(column);

		// Added alongside the column so both lists keep the same positions.
		var columnStyleSettings = new TableRepository.ColumnStyleSettings();
		ColumnStyleSettingsList.Add(columnStyleSettings);

		foreach (var innerItem in tableColumnNode.Attributes2())
		{
			var key = innerItem.Key;

			if (key == StringTable.GetLabel(-535606557))
			{
				var columnName = DecodeEscapeChar(innerItem.Value);

				// With a header row the public Name setter runs only when the decoded name differs
				// from the current one.
				if (CreatedTable.HasHeaderRow)
				{
					if (column.Name != columnName)
					{
						// Rename column.
						column.Name = columnName;
					}
				}
				else
				{
					// Bypass column name validation.
					column.SetNameInternal(ColumnNames.MakeUnique(columnName));
				}
			}
			else if (key == StringTable.GetLabel(-535051253))
			{
				// Applied only when the table has a totals row; otherwise the value is dropped,
				// not preserved.
				if (CreatedTable.HasTotalsRow)
					column.SetTotalsRowFunctionInternal(EnumMappings.ParseTotalsRowFunction(innerItem.Value));
			}
			else if (key == StringTable.GetLabel(-535811653))
			{
				columnStyleSettings.SetId(Int32.Parse(innerItem.Value, CultureInfo.InvariantCulture));
			}
			else
			{
				// Any other attribute is kept verbatim, with no prefix filtering as at table
				// level.
				columnStyleSettings.UnknownAttributes.Add(new KeyValuePair<String, String>(innerItem.Key, innerItem.Value));
			}
		}

		foreach (var innerItem in tableColumnNode.TakeNodes())
		{
			var name = innerItem.GetLocalName();

			// Children with these two names are skipped; the next two kinds are stored as raw XML
			// text.
			if (name == StringTable.GetLabel(-535051213) || name == StringTable.GetLabel(-535051174))
				continue;

			if (name == StringTable.GetLabel(-535051144))
			{
				columnStyleSettings.SetPreservedXml(innerItem.TakeText());
				continue;
			}

			if (name == StringTable.GetLabel(-535091187))
				columnStyleSettings.SetExtensionListXml(innerItem.TakeText());
		}
	}

	void ReadTableStyleInfo(XElementHandle tableStyleInfoNode)
	{
		String tableStyleId = tableStyleInfoNode[StringTable.GetLabel(-535606557)];

		// Check for built-in table style name.
		BuiltInTableStyleName builtInTableStyleName;
		// A name that maps to the default enum value is handled like an unknown one and kept as
		// text in the repository, so only non-default built-in styles reach the table.
		if (TableStyleNames.TryGetStyleName(tableStyleId, out builtInTableStyleName) &&
			builtInTableStyleName != default(BuiltInTableStyleName))
		{
			CreatedTable.BuiltInStyle = builtInTableStyleName;
		}
		else
			_Repository.SetStyleName(tableStyleId);

		// Set table custom style options.

		var tableStyleOptions = TableStyleOptions.None;

		// Each option is OR-ed in independently; e.g. only the first and third checks passing
		// gives FirstColumn | BandedRows.
		if (tableStyleInfoNode.GetBoolean(StringTable.GetLabel(-535051158), false))
			tableStyleOptions |= TableStyleOptions.FirstColumn;

		if (tableStyleInfoNode.GetBoolean(StringTable.GetLabel(-535067026), false))
			tableStyleOptions |= TableStyleOptions.LastColumn;

		if (tableStyleInfoNode.GetBoolean(StringTable.GetLabel(-535067052), false))
			tableStyleOptions |= TableStyleOptions.BandedRows;

		if (tableStyleInfoNode.GetBoolean(StringTable.GetLabel(-535050352), false))
			tableStyleOptions |= TableStyleOptions.BandedColumns;

		CreatedTable.StyleOptions = tableStyleOptions;
	}

	void ReadTableExtLst(XElementHandle tableExtLstNode)
	{
		var extList = new List<String>();
		String extensionXml;

		foreach (var item in tableExtLstNode.TakeNodes())
		{
			var innerLocalName = item.GetLocalName();
			// Text is taken before the name check so any extension can be kept for preservation.
			extensionXml = item.TakeText();

			// An extension is left out of the preserved list only when it has the matched name and
			// yields a title or description; otherwise its XML is kept.
			if (innerLocalName != StringTable.GetLabel(-535771239) || !TryReadAlternativeText(extensionXml))
				extList.Add(extensionXml);
		}

		// The repository is left untouched when nothing remains to preserve.
		if (extList.Count > 0)
			_Repository.SetUnknownExtensions(extList);
	}

	// Returns TRUE if the extension holds the table's alternative text; otherwise FALSE.
	Boolean TryReadAlternativeText(String extensionXml)
	{
		var found = false;

		// Only children with the matched name are inspected, and either of the two attributes is
		// enough to report success.
		XElementHandle.Load(extensionXml, extension =>
		{
			foreach (var child in extension.TakeNodes())
			{
				if (child.GetLocalName() != StringTable.GetLabel(-535819772))
					continue;

				foreach (var item in child.Attributes2())
				{
					if (item.Key == StringTable.GetLabel(-535050881))
					{
						CreatedTable.AlternativeText.Title = item.Value;
						found = true;
					}
					else if (item.Key == StringTable.GetLabel(-535050899))
					{
						CreatedTable.AlternativeText.Description = item.Value;
						found = true;
					}
				}
			}
		});

		return found;
	}

	// <summary>
	// Replaces the spaces in the table name with underscores.
	// </summary>
	static String NormalizeTableName(String tableName)
	{
		// Only the space character is replaced, e.g. "Sales Q1" becomes "Sales_Q1".
		return tableName.Replace(' ', '_');
	}

	static String DecodeEscapeChar(String columnName)
	{
		// DecodeName turns _xHHHH_ escape sequences back into characters, e.g. "A_x0020_B" becomes
		// "A B"; names without such sequences pass through unchanged.
		return XmlConvert.DecodeName(columnName);
	}
}
