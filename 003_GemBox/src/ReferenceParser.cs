/*
 * Turns reference text from formulas into reference objects: A1 or R1C1 cell and range addresses,
 * defined names, structured table references and sheet-only references. Each public resolver first
 * calls ParseSheetPrefix to split off an optional "[file]Sheet!" prefix. That call gives the
 * source workbook, the listed worksheets and whether the prefix named a file, and the rest of the
 * text is then parsed against those sheets. Cell text is tried as A1 and then as R1C1, or in the
 * reverse order when preferR1C1 is set, with relative R1C1 offsets counted from a base cell. Table
 * references are read as bracketed items from left to right, sharing one position index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;

/// <summary>
/// The resolvers and NormalizeFileName are virtual, so a subclass can change how references or file
/// names are resolved. The private parsing helpers are static and keep no state.
/// </summary>
internal class ReferenceParser : CalculationOptions2
{ private static Regex r1c1Pattern = new Regex(StringTable.GetLabel(-535508415), RegexOptions.Compiled);
  /// <summary>
  /// Returns null for empty text, for text that parses as no cell, for a lone whole row or column,
  /// and for a range whose end lies above or left of its start.
  /// </summary>
  public virtual CellRangeReference ResolveCellReference(ExcelFile file, string reference, ExcelWorksheet worksheet, ExcelCell baseCell = null, bool preferR1C1 = false, bool createSheets = false)
  { if (string.IsNullOrEmpty(reference))
    { return null;
    }

    // Splits at the first colon outside quotes, so a colon in a quoted sheet name stays in the
    // first part.
    string[] parts = SplitRange(reference);
    if (string.IsNullOrEmpty(parts[0]))
    { return null;
    }

    string first = parts[0];
    List<ExcelWorksheet> sheets;
    ExcelFile sourceFile;
    bool isExternal;
    // A non-negative result is the index of the sheet separator, so the cell text starts one
    // character after it.
    int prefixLength = ParseSheetPrefix(file, first, out sourceFile, out sheets, out isExternal, createSheets);
    bool hasSheet;
    // Without a prefix, the caller's worksheet is the only sheet and hasSheet stays false.
    if (prefixLength >= 0)
    { first = first.Substring(prefixLength + 1);
      hasSheet = true;
    }
    else
    { sheets = new List<ExcelWorksheet> { worksheet };
      hasSheet = false;
    }

    // When StringHelper.cuzz holds for '#' and cuzx for '!', no cell is parsed. The returned
    // reference carries only the sheet and the external mark.
    if (StringHelper.cuzz(first, '#') && StringHelper.cuzx(first, '!'))
    { CellRangeReference errorReference = new CellRangeReference(file, (hasSheet ? sheets.FirstOrDefault() : null));
      errorReference.SetMarked(isExternal);
      errorReference.keepFirstRow = hasSheet;
      // For a multi-sheet prefix such as "Sheet1:Sheet3!", the last listed sheet is recorded.
      errorReference.SetWorksheet(sheets.Count > 1 ? sheets.LastOrDefault() : sheets.FirstOrDefault());
      return errorReference;
    }

    // isFirst is true, so a missing row or column defaults to index 0.
    ExcelCell firstCell = ParseCell(first, sheets.FirstOrDefault(), true, baseCell, preferR1C1, out bool firstRowAbsolute, out bool firstColumnAbsolute, out bool firstRowMissing, out bool firstColumnMissing);
    if (firstCell == null)
    { return null;
    }

    // A single part must name both row and column. Text like "A" or "5" alone sets a missing flag
    // and returns null.
    if (parts.Length == 1)
    { if (!(firstRowMissing | firstColumnMissing))
      { CellRangeReference cellReference = new CellRangeReference(file, firstCell);
        cellReference.SetMarked(isExternal);
        cellReference.keepFirstRow = hasSheet;
        cellReference.shiftRowsDown = firstRowAbsolute;
        cellReference.keepFirstColumn = firstColumnAbsolute;
        cellReference.shiftColumnsRight = firstRowAbsolute;
        cellReference.shiftColumnsLeft = firstColumnAbsolute;
        cellReference.SetWorksheet(sheets.Count > 1 ? sheets.LastOrDefault() : firstCell.Worksheet);
        return cellReference;
      }

      return null;
    }

    string second = parts[1];
    ExcelFile secondFile;
    List<ExcelWorksheet> secondSheets;
    // The second part's prefix is parsed only so it can be stripped. Its sheets are not used, and
    // both ends are built on the first cell's sheet.
    prefixLength = ParseSheetPrefix(file, second, out secondFile, out secondSheets, out bool ignored, false);
    if (prefixLength >= 0)
    { second = second.Substring(prefixLength + 1);
    }

    bool ignoredColumn;
    // isFirst is false, so a missing row defaults to 1048575 and a missing column to 16383. For
    // example, "A:C" ends on the last row of column C.
    ExcelCell lastCell = ParseCell(second, firstCell.Parent, false, baseCell, preferR1C1, out bool lastRowAbsolute, out bool lastColumnAbsolute, out ignored, out ignoredColumn);
    // A reversed range such as "C3:A1" is rejected rather than reordered.
    if (lastCell == null || firstCell.Parent != lastCell.Parent || firstCell.Row.Index > lastCell.Row.Index || firstCell.Column.Index > lastCell.Column.Index)
    { return null;
    }

    CellRangeReference rangeReference = new CellRangeReference(file, new CellRange(firstCell.Worksheet, firstCell.Row.Index, firstCell.Column.Index, lastCell.Row.Index, lastCell.Column.Index));
    rangeReference.SetMarked(isExternal);
    rangeReference.keepFirstRow = hasSheet;
    rangeReference.shiftRowsDown = firstRowAbsolute;
    rangeReference.keepFirstColumn = firstColumnAbsolute;
    rangeReference.shiftColumnsRight = lastRowAbsolute;
    rangeReference.shiftColumnsLeft = lastColumnAbsolute;
    rangeReference.SetWorksheet(sheets.Count > 1 ? sheets.LastOrDefault() : firstCell.Worksheet);
    return rangeReference;
  }

  /// <summary>
  /// Whichever parser succeeds supplies the out flags. If the first parser returns null, the
  /// fallback overwrites them.
  /// </summary>
  private static ExcelCell ParseCell(string text, ExcelWorksheet worksheet, bool isFirst, ExcelCell baseCell, bool preferR1C1, out bool rowAbsolute, out bool columnAbsolute, out bool rowMissing, out bool columnMissing)
  { if (preferR1C1)
    { return ParseR1C1Cell(text, worksheet, isFirst, baseCell, out rowAbsolute, out columnAbsolute, out rowMissing, out columnMissing) ?? ParseA1Cell(text, worksheet, isFirst, out rowAbsolute, out columnAbsolute, out rowMissing, out columnMissing);
    }
    else
    { return ParseA1Cell(text, worksheet, isFirst, out rowAbsolute, out columnAbsolute, out rowMissing, out columnMissing) ?? ParseR1C1Cell(text, worksheet, isFirst, baseCell, out rowAbsolute, out columnAbsolute, out rowMissing, out columnMissing);
    }
  }

  private static ExcelCell ParseA1Cell(string text, ExcelWorksheet worksheet, bool isFirst, out bool rowAbsolute, out bool columnAbsolute, out bool rowMissing, out bool columnMissing)
  { string name = StripDollarSigns(text, out rowAbsolute, out columnAbsolute);
    if (string.IsNullOrEmpty(name))
    { rowMissing = false;
      columnMissing = false;
      return null;
    }

    // The first end of a range fills a missing part with index 0. The second end fills it with the
    // last row or column index.
    if (isFirst)
    { name = CompleteCellName(name, 0, 0, out rowMissing, out columnMissing);
    }
    else
    { name = CompleteCellName(name, 1048575, 16383, out rowMissing, out columnMissing);
    }

    // Null when there is no worksheet or when CellRange.coie gives no row and column for the
    // completed name.
    if (worksheet == null || !CellRange.coie(name, out int row, out int column))
    { return null;
    }

    return new ExcelCell(worksheet.Rows[row], column);
  }

  /// <summary>
  /// A '$' followed by a digit marks the row absolute. A '$' followed by anything else marks the
  /// column absolute. For example, "$A$1" sets both, and "A$1" sets only the row. A '$' at the very
  /// end sets neither.
  /// </summary>
  private static string StripDollarSigns(string text, out bool rowAbsolute, out bool columnAbsolute)
  { rowAbsolute = false;
    columnAbsolute = false;
    int position = 0;
    while ((position = text.IndexOf('$', position)) != -1)
    { if ((position += 1) >= text.Length)
      { break;
      }

      if (char.IsDigit(text[position]))
      { rowAbsolute = true;
      }
      else
      { columnAbsolute = true;
      }
    }

    return text.Replace(StringTable.GetLabel(-535711338), string.Empty);
  }

  /// <summary>
  /// The name must be non-empty, which the caller checks. If the last character is not numeric, the
  /// row is missing and the default row name is appended. If the first character of that result is
  /// numeric, the column is missing and the default column name is prepended. For example, "5" with
  /// defaults 0,0 gets column index 0 put in front.
  /// </summary>
  private static string CompleteCellName(string name, int defaultRow, int defaultColumn, out bool rowMissing, out bool columnMissing)
  { string result = name;
    if (rowMissing = !Utilities.IsStringNumeric(result.Substring(result.Length - 1, 1)))
    { result += ExcelRowCollection.RowIndexToName(defaultRow);
    }

    if (columnMissing = Utilities.IsStringNumeric(result.Substring(0, 1)))
    { result = ExcelColumnCollection.ColumnIndexToName(defaultColumn) + result;
    }

    return result;
  }

  /// <summary>
  /// Needs a base cell, because relative offsets are added to its row and column indexes.
  /// </summary>
  private static ExcelCell ParseR1C1Cell(string text, ExcelWorksheet worksheet, bool isFirst, ExcelCell baseCell, out bool rowAbsolute, out bool columnAbsolute, out bool rowMissing, out bool columnMissing)
  { if (baseCell == null || worksheet == null || string.IsNullOrEmpty(text) || !r1c1Pattern.IsMatch(text))
    { rowAbsolute = false;
      columnAbsolute = false;
      rowMissing = false;
      columnMissing = false;
      return null;
    }

    text = text.Trim();
    // The row parser also reports whether the column part is absent.
    int row = ParseR1C1Row(text, isFirst ? 0 : 1048575, baseCell.Row.Index, out rowAbsolute, out rowMissing, out columnMissing);
    int column = ParseR1C1Column(text, isFirst ? 0 : 16383, baseCell.Column.Index, out columnAbsolute);
    return new ExcelCell(worksheet.Rows[row], column);
  }

  /// <summary>
  /// When StringHelper.cuzv does not hold for 'C', the column takes the default index and counts as
  /// absolute.
  /// </summary>
  private static int ParseR1C1Column(string text, int defaultColumn, int baseColumn, out bool absolute)
  { if (!StringHelper.cuzv(text, 'C'))
    { absolute = true;
      return defaultColumn;
    }

    // Uses the text after the first 'C' or 'c'. For example, "R2C[-1]" yields "[-1]".
    return ParseR1C1Index(text.Split(new char[] { 'C', 'c' })[1], baseColumn, out absolute);
  }

  /// <summary>
  /// When StringHelper.cuzz holds for neither 'R' nor 'r', the row takes the default index. In that
  /// case the column is reported as present.
  /// </summary>
  private static int ParseR1C1Row(string text, int defaultRow, int baseRow, out bool absolute, out bool rowMissing, out bool columnMissing)
  { if (!StringHelper.cuzz(text, 'R') && !StringHelper.cuzz(text, 'r'))
    { rowMissing = true;
      columnMissing = false;
      absolute = true;
      return defaultRow;
    }

    rowMissing = false;
    // Drops the leading row letter. The rest is cut before the column letter found by
    // StringSearch.cgbh, where a negative result means there is no column part.
    text = text.Substring(1);
    int columnIndex = StringSearch.cgbh(text, 'C', StringComparison.OrdinalIgnoreCase);
    columnMissing = columnIndex < 0;
    if (columnIndex >= 0)
    { text = text.Substring(0, columnIndex);
    }

    return ParseR1C1Index(text, baseRow, out absolute);
  }

  /// <summary>
  /// Worked with base index 4: "[2]" gives 6 and is relative, "" gives 4 and is relative, "3" gives
  /// 2 and is absolute. A plain number is 1-based and becomes 0-based here.
  /// </summary>
  private static int ParseR1C1Index(string text, int baseIndex, out bool absolute)
  { if (StringHelper.cuzz(text, '['))
    { text = text.Substring(1, text.Length - 2);
      // A bracketed value is an offset and may be negative, such as "[-1]".
      int offset = int.Parse(text, CultureInfo.InvariantCulture);
      absolute = false;
      return baseIndex + offset;
    }

    if (text.Length == 0)
    { absolute = false;
      return baseIndex;
    }

    absolute = true;
    return int.Parse(text, CultureInfo.InvariantCulture) - 1;
  }

  /// <summary>
  /// A doubled quote inside a quoted name is skipped as one character and does not toggle the
  /// quoted state. For example, "'a:b'!A1:B2" splits into "'a:b'!A1" and "B2". Text with no
  /// unquoted colon comes back as a one-element array.
  /// </summary>
  private static string[] SplitRange(string reference)
  { bool inQuotes = false;
    for (int index = 0; index < reference.Length; index++)
    { switch (reference[index])
      { case '\'':
          if (index + 1 >= reference.Length || reference[index + 1] != '\'')
          { inQuotes = !inQuotes;
          }
          else
          { index++;
          }

          break;
        case ':':
          if (!inQuotes)
          { return new string[] { reference.Substring(0, index), reference.Substring(index + 1) };
          }

          break;
      }
    }

    return new string[] { reference };
  }
  /// <summary>
  /// The name is accepted only if the tokenizer reads nothing but identifier tokens up to the
  /// expression end. A sheet-scoped name is looked up first, and a workbook-scoped one after it.
  /// </summary>
  public virtual DefinedNameReference ResolveDefinedName(ExcelFile file, string name, ExcelWorksheet worksheet)
  { if (string.IsNullOrEmpty(name))
    { return null;
    }

    FormulaTokenizer2 tokenizer = new FormulaTokenizer2(name, 0, file.crkw());
    do
    { tokenizer.NextToken();
    }
    while (tokenizer.CurrentToken().svv() == FormulaTokenType.Identifier);

    if (tokenizer.CurrentToken().svv() != FormulaTokenType.ExpressionEnd)
    { return null;
    }

    DefinedName definedName = null;
    List<ExcelWorksheet> sheets;
    ExcelFile sourceFile;
    // With a prefix, lookups use the source file and its first listed sheet. Without one, they use
    // the current file and the caller's worksheet.
    int prefixLength = ParseSheetPrefix(file, name, out sourceFile, out sheets, out bool isExternal, false);
    if (prefixLength >= 0)
    { name = name.Substring(prefixLength + 1);
      if ((sheets?.FirstOrDefault()) != null)
      { definedName = sourceFile?.DefinedNames.cqie(name, sheets?.FirstOrDefault());
      }

      if (definedName == null)
      { definedName = sourceFile?.DefinedNames.cqie(name, sourceFile);
      }
    }
    else
    { if (worksheet != null)
      { definedName = file.DefinedNames.cqie(name, worksheet);
      }

      if (definedName == null)
      { definedName = file.DefinedNames.cqie(name, file);
      }
    }

    if (definedName == null)
    { return null;
    }

    DefinedNameReference result = new DefinedNameReference(file, definedName);
    result.SetMarked(isExternal);
    return result;
  }
  /// <summary>
  /// The table name is the text before the first '['. Tables are searched locally first. Only an
  /// external prefix allows a lookup in another file.
  /// </summary>
  public virtual TableRefToken ResolveTableReference(ExcelFile file, string reference, ExcelWorksheet worksheet)
  { if (string.IsNullOrEmpty(reference))
    { return null;
    }

    int bracketIndex = reference.IndexOf('[');
    Table table;
    if (!TableHelpers.TryFindTable(file, worksheet, reference.Substring(0, bracketIndex < 0 ? reference.Length : bracketIndex), out table))
    { int prefixLength = ParseSheetPrefix(file, reference, out ExcelFile sourceFile, out List<ExcelWorksheet> sheets, out bool isExternal, false);
      if (prefixLength < 0 || !isExternal)
      { return null;
      }

      // Keeps the text from the separator itself onward, so the following check removes the '!'.
      reference = reference.Substring(prefixLength, reference.Length - prefixLength);
      if (StringHelper.cuzz(reference, '!'))
      { reference = reference.Substring(1);
      }

      // When no sheet is named, the source file's first worksheet is used for the table lookup.
      ExcelWorksheet tableSheet = sheets.FirstOrDefault() ?? sourceFile?.Worksheets?.FirstOrDefault();
      bracketIndex = reference.IndexOf('[');
      if (sourceFile == null)
      { return null;
      }

      if (!TableHelpers.TryFindTable(sourceFile, tableSheet, reference.Substring(0, bracketIndex < 0 ? reference.Length : bracketIndex), out table))
      { TableRefToken unresolved = new TableRefToken(file, null, null, reference, false, sourceFile);
        unresolved.SetMarked(true);
        return unresolved;
      }
    }

    // With no brackets, or when the two characters at the first bracket equal the StringTable
    // label, the token covers the table's data range.
    if (bracketIndex < 0 || reference.Substring(bracketIndex, 2) == StringTable.GetLabel(-535808631))
    { return new TableRefToken(file, table, table.DataRange, null, false, null);
    }

    CellRange range;
    bool isThisRow;
    char firstMarker;
    if (!TryParseFirstSpecifier(reference, ref bracketIndex, table, out range, out isThisRow, out firstMarker))
    { return null;
    }

    // A single item with no following separator is the whole reference.
    if (!TryReadSeparator(reference, ref bracketIndex, out char separator))
    { return new TableRefToken(file, table, range, reference, isThisRow, null);
    }

    // A this-row item cannot be combined with further items.
    if (firstMarker == '@')
    { return null;
    }

    // A ':' span such as "[Col1]:[Col3]" keeps the first column's rows and extends to the last
    // column of the second item. A special item cannot start such a span.
    if (separator == ':')
    { if (firstMarker == '#' || !TryParseColumnSpecifier(reference, ref bracketIndex, table, out CellRange endColumn))
      { return null;
      }

      range = table.Range.GetSubrangeAbsolute(range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, endColumn.LastColumnIndex);
      return new TableRefToken(file, table, range, reference, false, null);
    }

    // After ',' the first item must be a special item with a range, followed by a column item.
    if (firstMarker != '#' || range == null || !TryParseColumnSpecifier(reference, ref bracketIndex, table, out CellRange firstColumn))
    { return null;
    }

    if (!TryReadSeparator(reference, ref bracketIndex, out separator))
    { range = table.Range.GetSubrangeAbsolute(range.FirstRowIndex, firstColumn.FirstColumnIndex, range.LastRowIndex, firstColumn.LastColumnIndex);
      return new TableRefToken(file, table, range, reference, isThisRow, null);
    }

    // A second separator must be ':' and start a column span, as in "[#Data],[A]:[C]".
    if (separator == ',' || !TryParseColumnSpecifier(reference, ref bracketIndex, table, out CellRange lastColumn))
    { return null;
    }

    range = table.Range.GetSubrangeAbsolute(range.FirstRowIndex, firstColumn.FirstColumnIndex, range.LastRowIndex, lastColumn.LastColumnIndex);
    return new TableRefToken(file, table, range, reference, isThisRow, null);
  }
  /// <summary>
  /// Scans from position to the matching ']', leaves position just after it, and returns the
  /// content only if it is non-empty. A nested '[' restarts the read at the inner item. A quote
  /// makes the next character be skipped, so an escaped bracket does not end the item. A negative
  /// position fails at once.
  /// </summary>
  private static bool TryReadBracketed(string text, ref int position, out string content)
  { if (position >= 0)
    { int start = position;
      while (position < text.Length)
      { switch (text[position])
        { case '[':
            position += 1;
            return TryReadBracketed(text, ref position, out content);
          case ']':
            position += 1;
            content = text.Substring(start, position - start - 1);
            return content.Length > 0;
          case '\'':
            position += 1;
            break;
        }

        position += 1;
      }
    }

    content = null;
    return false;
  }

  /// <summary>
  /// Consumes the character only when it is ',' or ':'. Otherwise position stays where it is.
  /// </summary>
  private static bool TryReadSeparator(string text, ref int position, out char separator)
  { if (position < text.Length)
    { char current = separator = text[position];
      if (current == ',' || current == ':')
      { position += 1;
        return true;
      }
    }

    separator = '\0';
    return false;
  }

  /// <summary>
  /// Compares the lower-cased item against five StringTable labels, giving these ranges in order:
  /// the whole table, the data range, the top row, the bottom row, and the data range with the
  /// this-row flag.
  /// </summary>
  private static bool TryGetSpecialItem(string item, Table table, out CellRange range, out bool isThisRow)
  { isThisRow = false;
    string lowered = item.ToLowerInvariant();
    if (lowered == StringTable.GetLabel(-535507566))
    { range = table.Range;
      return true;
    }

    if (lowered == StringTable.GetLabel(-535507571))
    { range = table.DataRange;
      return true;
    }

    if (lowered == StringTable.GetLabel(-535507527))
    { range = table.Range.GetSubrangeRelative(0, 0, table.Range.Width, 1);
      return true;
    }

    // The bottom-row item still counts as recognized without a totals row, but its range is null.
    // Callers reject it later.
    if (lowered == StringTable.GetLabel(-535507544))
    { range = table.HasTotalsRow ? table.Range.GetSubrangeRelative(table.Range.Height - 1, 0, table.Range.Width, 1) : null;
      return true;
    }

    if (lowered == StringTable.GetLabel(-535507546))
    { isThisRow = true;
      range = table.DataRange;
      return true;
    }

    range = null;
    return false;
  }

  /// <summary>
  /// The item's first character is returned as a marker. '#' starts a special item. '@' means this
  /// row and may be followed by a column name. Any other character starts a column name.
  /// </summary>
  private static bool TryParseFirstSpecifier(string text, ref int position, Table table, out CellRange range, out bool isThisRow, out char marker)
  { if (TryReadBracketed(text, ref position, out string item))
    { switch (marker = item[0])
      { case '#':
          return TryGetSpecialItem(item, table, out range, out isThisRow);
        case '@':
          isThisRow = true;
          if (item.Length == 1)
          { range = table.DataRange;
            return true;
          }

          item = item.Substring(1);
          break;
        default:
          isThisRow = false;
          break;
      }

      // One leading character matching the StringTable label is removed before the column is
      // looked up by name.
      if (item.StartsWith(StringTable.GetLabel(-535507498), StringComparison.Ordinal))
      { item = item.Substring(1);
      }

      if (table.Columns.ctss(item, out TableColumn column))
      { range = column.DataRange;
        return true;
      }
    }

    range = null;
    isThisRow = false;
    marker = '\0';
    return false;
  }

  /// <summary>
  /// Succeeds only when the bracketed item names a column of the table. The range is that column's
  /// data range.
  /// </summary>
  private static bool TryParseColumnSpecifier(string text, ref int position, Table table, out CellRange range)
  { range = null;
    if (TryReadBracketed(text, ref position, out string item))
    { if (item.StartsWith(StringTable.GetLabel(-535507498), StringComparison.Ordinal))
      { item = item.Substring(1);
      }

      if (table.Columns.ctss(item, out TableColumn column))
      { range = column.DataRange;
      }
    }

    return range != null;
  }
  /// <summary>
  /// The source file is attached and the mark is set only when the prefix is non-empty and named a
  /// file.
  /// </summary>
  public virtual FormulaCellValue ResolveSheetReference(ExcelFile file, string reference, ExcelWorksheet worksheet)
  { int prefixLength = ParseSheetPrefix(file, reference, out ExcelFile sourceFile, out List<ExcelWorksheet> sheets, out bool isExternal, false);
    FormulaCellValue result = new FormulaCellValue(file, reference, prefixLength > 0 & isExternal ? sourceFile : null);
    result.SetMarked(prefixLength > 0 & isExternal);
    return result;
  }

  /// <summary>
  /// Returns the index of the last '!' after trailing '!' are trimmed, or -1. For example,
  /// "Sheet1:Sheet3!A1" returns 13 with sheets Sheet1 and Sheet3. Only the two listed names are
  /// resolved, not the sheets between them.
  /// </summary>
  internal int ParseSheetPrefix(ExcelFile file, string reference, out ExcelFile sourceFile, out List<ExcelWorksheet> sheets, out bool isExternal, bool createMissing)
  { sourceFile = null;
    sheets = new List<ExcelWorksheet>();
    isExternal = false;
    string fileName;
    int separatorIndex = string.IsNullOrEmpty(reference) ? -1 : reference.TrimEnd(new char[] { '!' }).LastIndexOf('!');
    if (separatorIndex >= 0)
    { reference = reference.Substring(0, separatorIndex);
      // A quoted prefix is unwrapped and pairs of StringTable label text inside it are replaced.
      if (StringHelper.cuzz(reference, '\'') && StringHelper.cuzx(reference, '\''))
      { reference = reference.Substring(1, reference.Length - 2).Replace(StringTable.GetLabel(-535703756), StringTable.GetLabel(-535606213));
      }

      // A '[' marks a file part. The name is the text before the last ']' with that '[' removed,
      // so "[Book1]Sheet1" gives "Book1".
      int openIndex = reference.LastIndexOf('[');
      if (openIndex >= 0)
      { int closeIndex = reference.LastIndexOf(']');
        fileName = reference.Substring(0, closeIndex).Remove(openIndex, 1);
        fileName = NormalizeFileName(fileName);
        // A null name from NormalizeFileName means the current file. Otherwise the shared file
        // store is searched first, then this file's links.
        if (fileName == StringTable.GetLabel(-535507505))
        { sourceFile = file;
        }
        else
        { sourceFile = fileName == null ? file : (FindFile(ExcelFileStore.crlt, fileName) ?? FindFile(file.Links.ctvw(), fileName));
        }

        // The text after ']' is the sheet list. isExternal is set even when the file resolves to
        // the current one.
        reference = reference.Substring(closeIndex + 1, reference.Length - closeIndex - 1);
        isExternal = true;
      }
      else
      { sourceFile = file;
      }

      // Sheets that are not found are added as null unless createMissing is set, in which case
      // they are created.
      if (!string.IsNullOrEmpty(reference) && sourceFile != null)
      { foreach (string sheetName in reference.Split(new char[] { ':' }))
        { ExcelWorksheet sheet = sourceFile.Worksheets.cshz(sheetName);
          if (sheet == null & createMissing)
          { sheet = sourceFile.Worksheets.Add(sheetName);
          }

          sheets.Add(sheet);
        }
      }
    }

    return separatorIndex;
  }

  protected virtual string NormalizeFileName(string fileName)
  { return fileName;
  }

  /// <summary>
  /// Compares each key's ToString with the name exactly and returns the first match, or null when
  /// none matches.
  /// </summary>
  private static ExcelFile FindFile(IDictionary<Uri, ExcelFile> files, string name)
  { foreach (KeyValuePair<Uri, ExcelFile> entry in files)
    { if (entry.Key.ToString() == name)
      { return entry.Value;
      }
    }

    return null;
  }
}
