/*
 * Reads records for an external workbook link, fills a new ExcelFile with its sheet names, defined
 * names and cell values, and registers it in the owner's link map under the link URI. Build runs
 * the base loading, which feeds parsed records to ReadContent, and returns the link target, which
 * stays null unless a URI was built. The nested readers iterate the same parsedRecords object, and
 * each stops at its own end record type: dvi for sheets, ElementTypeC for a defined name and
 * SpecialRecord364 for cells.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class SheetLinkBuilder : AssetLoader
{
	private readonly ExcelFile owner;

	private string linkTarget;

	private ExcelFile linkedFile;

	private SheetLinkBuilder(string name, PackageLoadContext context, ExcelFile excelFile)
		: base(name, context)
	{
		owner = excelFile;
	}

	public static string Build(string name, PackageLoadContext context, ExcelFile excelFile)
	{
		SheetLinkBuilder builder = new SheetLinkBuilder(name, context, excelFile);
		builder.LoadContent();
		return builder.linkTarget;
	}

	[SpecialName]
	protected override bool IsDeferred()
	{
		return false;
	}

	[SpecialName]
	protected override UniqueItemSet GetEntries()
	{
		return null;
	}

	protected override void OnLoaded()
	{
	}

	protected override void ReadContent(ContentReader parsedRecords)
	{
		foreach (RecordBase4 parsedRecord in parsedRecords)
		{
			if (!(parsedRecord is HeaderRecord2 headerRecord))
			{
				continue;
			}
			// A header whose id has either of its two lowest bits set stops the scan.
			if ((headerRecord.GetRecordId() & 3) != 0)
			{
				break;
			}
			ArchiveEntry archiveEntry = GetHandle()[headerRecord.GetLabel()];
			if (archiveEntry == null)
			{
				break;
			}
			// The workbook is filled before the URI is checked, so a URI that fails to parse
			// leaves it filled but unregistered.
			linkedFile = new ExcelFile();
			ReadSheets(parsedRecords);
			if (!Uri.TryCreate(archiveEntry.bsyc(), UriKind.RelativeOrAbsolute, out var uri))
			{
				break;
			}
			linkTarget = uri.ToString();
			// An existing entry for the same URI is kept and the newly built workbook is not
			// stored, although linkTarget is still set.
			if (!owner.Links.ctvw().ContainsKey(uri))
			{
				owner.Links.ctvw().Add(uri, linkedFile);
			}
		}
	}

	private void ReadSheets(ContentReader parsedRecords)
	{
		foreach (RecordBase4 parsedRecord in parsedRecords)
		{
			if (parsedRecord is StringListRecord stringListRecord)
			{
				ReadSheetNames(stringListRecord);
			}
			else if (parsedRecord is TextRecord4 textRecord)
			{
				ReadDefinedName(parsedRecords, textRecord);
			}
			else if (parsedRecord is IdentifiedRecord2 identifiedRecord)
			{
				ReadCells(parsedRecords, identifiedRecord);
			}
			else if (parsedRecord is dvi)
			{
				break;
			}
		}
	}

	private void ReadSheetNames(StringListRecord stringListRecord)
	{
		foreach (string item in stringListRecord.GetItems())
		{
			string text = item;
			// Each character listed in cshu is stripped from the name before the worksheet is
			// added.
			foreach (char value in ExcelWorksheetCollection.cshu)
			{
				text = text.Replace(value.ToString(), string.Empty);
			}
			linkedFile.Worksheets.csia(SheetType.Worksheet, text, false);
		}
	}

	private void ReadDefinedName(ContentReader parsedRecords, TextRecord4 textRecord)
	{
		kuz formulaRecord = null;
		ccs sheetRecord = null;
		// The latest formula and sheet records seen are kept until an ElementTypeC record arrives;
		// only that first one is handled.
		foreach (RecordBase4 parsedRecord in parsedRecords)
		{
			if (parsedRecord is kuz formulaRecord2)
			{
				formulaRecord = formulaRecord2;
				continue;
			}
			if (parsedRecord is ccs sheetRecord2)
			{
				sheetRecord = sheetRecord2;
				continue;
			}
			if (!(parsedRecord is ElementTypeC))
			{
				continue;
			}
			uint num = sheetRecord.afsz().sxq();
			// The sheet number is one-based: it must not exceed the sheet count and is passed on
			// less one. Empty or null formula bytes add nothing.
			if (num <= linkedFile.Worksheets.Count && formulaRecord.cjav() != null && formulaRecord.cjav().Length != 0)
			{
				string text = FormatReference(ParseExpression(formulaRecord.cjav()));
				if (text != null)
				{
					linkedFile.DefinedNames.AddDefinedName(textRecord.GetText(), text, (int)num - 1);
				}
			}
			break;
		}
	}

	private static RecordBase5 ParseExpression(byte[] value)
	{
		using (MemoryStream input = new MemoryStream(value))
		{
			using BinaryReader input2 = new BinaryReader(input);
			using BinaryRecordReader reader = new BinaryRecordReader(input2);
			// The first byte picks the expression type; any other value throws
			// InvalidOperationException.
			return reader.bmzc() switch
			{
				59 => new SheetHandlers(reader), 
				61 => new hdx(reader), 
				28 => new cnb(reader), 
				58 => new dsk(reader), 
				60 => new GraphicsStateWriter(reader), 
				_ => throw new InvalidOperationException(StringTable.GetLabel(-535156242)), 
			};
		}
	}

	private string FormatReference(RecordBase5 expression)
	{
		if (expression is SheetHandlers areaReference)
		{
			// Sheet indexes outside the loaded worksheets yield null, so no defined name is added.
			if (areaReference.FilterHandler().vmw() < 0 || areaReference.FilterHandler().vmw() >= linkedFile.Worksheets.Count)
			{
				return null;
			}
			string name = linkedFile.Worksheets[(int)areaReference.FilterHandler().vmw()].Name;
			string text = ColumnName(areaReference.SortHandler().abyo().atuw(), areaReference.SortHandler().abyo().atuy()) + RowName(areaReference.SortHandler().abyk(), areaReference.SortHandler().abyo().atva());
			string text2 = ColumnName(areaReference.SortHandler().abyq().atuw(), areaReference.SortHandler().abyq().atuy()) + RowName(areaReference.SortHandler().abym(), areaReference.SortHandler().abyq().atva());
			// An area joins sheet name, first cell and second cell with table labels between them,
			// and a single cell uses the same sheet prefix.
			return StringTable.GetLabel(-535606213) + name + StringTable.GetLabel(-535524934) + text + StringTable.GetLabel(-535622782) + text2;
		}
		if (expression is dsk cellReference)
		{
			if (cellReference.arid().vmw() < 0 || cellReference.arid().vmw() >= linkedFile.Worksheets.Count)
			{
				return null;
			}
			string name2 = linkedFile.Worksheets[(int)cellReference.arid().vmw()].Name;
			string text3 = ColumnName(cellReference.arif().ckuy().atuw(), cellReference.arif().ckuy().atuy()) + RowName(cellReference.arif().ckuw(), cellReference.arif().ckuy().atva());
			return StringTable.GetLabel(-535606213) + name2 + StringTable.GetLabel(-535524934) + text3;
		}
		// Any other expression type yields null.
		return null;
	}

	private static string ColumnName(int column, bool isRelative)
	{
		// Absolute references get a label prefix; relative ones get none.
		return (isRelative ? string.Empty : StringTable.GetLabel(-535711338)) + ExcelColumnCollection.ColumnIndexToName(column);
	}

	private static string RowName(int row, bool isRelative)
	{
		return (isRelative ? string.Empty : StringTable.GetLabel(-535711338)) + ExcelRowCollection.RowIndexToName(row);
	}

	private void ReadCells(ContentReader parsedRecords, IdentifiedRecord2 sheetRecord)
	{
		ExcelRow excelRow = null;
		// The worksheet is picked by the record's id used as an index, so the sheet names must
		// already have been read.
		ExcelWorksheet excelWorksheet = linkedFile.Worksheets[(int)sheetRecord.GetId()];
		foreach (RecordBase4 parsedRecord in parsedRecords)
		{
			if (parsedRecord is fld rowRecord)
			{
				// Each row record switches the current row; the value records that follow write
				// into that row.
				excelRow = excelWorksheet.Rows[rowRecord.bbjk()];
				continue;
			}
			if (parsedRecord is ell boolRecord)
			{
				// The stored flag counts as true only when it equals 1.
				excelRow.Cells[boolRecord.awlf()].Value = (boolRecord.avyz() == 1);
				continue;
			}
			if (parsedRecord is ByteValueRecord2 formatRecord)
			{
				excelRow.Cells[formatRecord.awlf()].Value = SpreadsheetEnumConverters.GetBuiltinFormatString(formatRecord.GetFlags());
				continue;
			}
			if (parsedRecord is LineElement numberRecord)
			{
				excelRow.Cells[numberRecord.awlf()].Value = numberRecord.GetThickness();
				continue;
			}
			if (parsedRecord is oh textRecord)
			{
				excelRow.Cells[textRecord.awlf()].Value = textRecord.qet();
				continue;
			}
			if (parsedRecord is SpecialRecord364)
			{
				break;
			}
		}
	}
}
