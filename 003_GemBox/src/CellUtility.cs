/*
 * Helpers for NPOI rows and cells: fetching or creating rows and cells, copying a cell to another
 * column of the same row, writing rich text, changing one style property and rewriting known
 * substrings in cell text. Style changes go through a string-keyed dictionary. GetStyleProperties
 * flattens a style into 24 entries, and SetStyleProperty overrides one entry and looks for a
 * workbook style with identical entries before creating a new one. ApplyStyleProperties then
 * writes the dictionary onto that new style. NormalizeCellText applies the replacement table built
 * once in the static constructor.
 */
using System;
using System.Collections.Generic;
using External.NPOI.SS.UserModel;

internal static class CellUtility
{
    /// <summary>
    /// Filled once by the static constructor and only read afterwards. The array order is the order
    /// in which NormalizeCellText tries the replacements.
    /// </summary>
    private static TextReplacement[] replacements;
    
    static CellUtility()
    {
        // Fifteen label pairs, each a pattern body and its replacement; CreateReplacement wraps
        // the body between fixed labels before it is ever matched.
        replacements = new[]
        {
            CreateReplacement(StringTable.GetLabel(-535713555), StringTable.GetLabel(-535713767)),
            CreateReplacement(StringTable.GetLabel(-535713774), StringTable.GetLabel(-535713779)),
            CreateReplacement(StringTable.GetLabel(-535573023), StringTable.GetLabel(-535713786)),
            CreateReplacement(StringTable.GetLabel(-535713729), StringTable.GetLabel(-535713749)),
            CreateReplacement(StringTable.GetLabel(-535713756), StringTable.GetLabel(-535713710)),
            CreateReplacement(StringTable.GetLabel(-535713717), StringTable.GetLabel(-535713722)),
            CreateReplacement(StringTable.GetLabel(-535713665), StringTable.GetLabel(-535713687)),
            CreateReplacement(StringTable.GetLabel(-535713694), StringTable.GetLabel(-535712866)),
            CreateReplacement(StringTable.GetLabel(-535712873), StringTable.GetLabel(-535712894)),
            CreateReplacement(StringTable.GetLabel(-535712837), StringTable.GetLabel(-535712841)),
            CreateReplacement(StringTable.GetLabel(-535712864), StringTable.GetLabel(-535712803)),
            CreateReplacement(StringTable.GetLabel(-535598608), StringTable.GetLabel(-535712810)),
            CreateReplacement(StringTable.GetLabel(-535712817), StringTable.GetLabel(-535712776)),
            CreateReplacement(StringTable.GetLabel(-535712783), StringTable.GetLabel(-535712790)),
            CreateReplacement(StringTable.GetLabel(-535712797), StringTable.GetLabel(-535713007)),
        };
    }

    /// <summary>
    /// Copies style, comment, hyperlink, cell type and value from column iFrom to column iTo of the
    /// same row. Equal columns throw ArgumentException before anything is read. A missing source
    /// returns null and creates nothing, while a missing target cell is created on demand.
    /// </summary>
    public static ICell CopyCell(IRow row, Int32 iFrom, Int32 iTo)
    {
        if (iFrom == iTo)
            throw new ArgumentException(StringTable.GetLabel(-535814223));
        
        ICell cellFrom = row.GetCell(iFrom);
        if (cellFrom == null)
            return null;

        ICell cellTo = row.GetCell(iTo);
        if (cellTo == null)
            cellTo = row.CreateCell(iTo);

        if (cellFrom.CellStyle != null)
            cellTo.CellStyle = cellFrom.CellStyle;

        if (cellFrom.CellComment != null)
            cellTo.CellComment = cellFrom.CellComment;

        if (cellFrom.Hyperlink != null)
            cellTo.Hyperlink = cellFrom.Hyperlink;

        // The type is set before the value, so the target already is the kind of cell the
        // following setter writes.
        cellTo.SetCellType(cellFrom.CellType);

        // Only these six types copy a value; any other type leaves the target with just its type
        // set.
        switch (cellFrom.CellType)
        {
            case CellType.Blank:
                // A blank source still passes its StringCellValue through.
                cellTo.SetCellValue(cellFrom.StringCellValue);
                break;

            case CellType.Boolean:
                cellTo.SetCellValue(cellFrom.BooleanCellValue);
                break;

            case CellType.Error:
                cellTo.SetCellErrorValue(cellFrom.ErrorCellValue);
                break;

            case CellType.Formula:
                cellTo.SetCellFormula(cellFrom.CellFormula);
                break;

            case CellType.Numeric:
                cellTo.SetCellValue(cellFrom.NumericCellValue);
                break;

            case CellType.String:
                // The rich text value is passed on rather than a plain string.
                cellTo.SetCellValue(cellFrom.RichStringCellValue);
                break;
        }

        return cellTo;
    }

    /// <summary>
    /// Returns the existing row at index and creates one only when GetRow gives null.
    /// </summary>
    public static IRow GetOrCreateRow(int index, RowSource sheet)
    {
        IRow row = sheet.GetRow(index);
        if (row == null)
            row = sheet.CreateRow(index);

        return row;
    }

    /// <summary>
    /// Same get-or-create pattern as GetOrCreateRow, for a cell within a row.
    /// </summary>
    public static ICell GetOrCreateCell(IRow row, int index)
    {
        ICell cell = row.GetCell(index);
        if (cell == null)
            cell = row.CreateCell(index);

        return cell;
    }

    /// <summary>
    /// Writes value as rich text made by the workbook's creation helper, which is reached through
    /// the cell's row and sheet. A null style keeps whatever style the cell already had.
    /// </summary>
    public static ICell SetCellText(IRow row, int cell, string value, CellStyleRecord style)
    {
        ICell target = GetOrCreateCell(row, cell);
        target.SetCellValue(target.Row.Sheet.Workbook.GetCreationHelper().CreateRichTextString(value));
        if (style != null)
        {
            target.CellStyle = style;
        }

        return target;
    }

    public static ICell SetCellText(IRow row, int cell, string value)
    {
        return SetCellText(row, cell, value, null);
    }

    /// <summary>
    /// Stores value under the same key GetStyleProperties uses for Alignment, so the cell ends up
    /// with a style that differs only in that entry.
    /// </summary>
    public static void SetCellAlignment(ICell cell, IWorkbook workbook, short value)
    {
        SetStyleProperty(cell, workbook, StringTable.GetLabel(-535713014), value);
    }

    /// <summary>
    /// Only the font's Index is stored; ApplyStyleProperties later turns it back into a font
    /// through workbook.GetFontAt.
    /// </summary>
    public static void SetCellFont(ICell cell, IWorkbook workbook, IFontProperties font)
    {
        SetStyleProperty(cell, workbook, StringTable.GetLabel(-535712966), font.Index);
    }

    /// <summary>
    /// Gives the cell a style equal to its current one except that key character is set to value.
    /// The cell must already have a style, because every property of that style is read. A workbook
    /// style with a matching dictionary is reused, so repeating the same change does not add
    /// styles; otherwise exactly one new style is created.
    /// </summary>
    public static void SetStyleProperty(ICell cell, IWorkbook workbook, string character, object value)
    {
        CellStyleRecord oldCellStyle = cell.CellStyle;

        Dictionary<string, object> style;
        CellStyleRecord newCellStyle = null;
        style = GetStyleProperties(oldCellStyle);
        // A key outside the 24 known entries is added, which makes 25 keys. No workbook style can
        // then match, a new style is created and the extra entry is not applied to it.
        if (style.ContainsKey(character)) 
            style[character] = value;
        else 
            style.Add(character, value);

        {
            // Workbook styles are scanned from index 0, and the first full match wins.
            short numCellStyles = workbook.NumCellStyles;
            for (short i = 0; i < numCellStyles; i++)
            {
                CellStyleRecord wbStyle = workbook.GetCellStyleAt(i);
                Dictionary<string, object> wbstyle = GetStyleProperties(wbStyle);
                if (style.Keys.Count == wbstyle.Keys.Count)
                {
                    bool found = true;
                    foreach (string key in style.Keys)
                    {
                        if (!wbstyle.ContainsKey(key))
                        {
                            found = false;
                            break;
                        }

                        // Entries are compared with object.Equals on boxed values, so the stored
                        // type matters: a boxed short 2 does not equal a boxed int 2.
                        if (!style[key].Equals(wbstyle[key]))
                        {
                            found = false;
                            break;
                        }
                    }

                    if (found)
                    {
                        newCellStyle = wbStyle;
                        break;
                    }
                }
            }
        }

        // With no match, a fresh style is created and all 24 entries are written onto it.
        if (newCellStyle == null)
        {
            newCellStyle = workbook.CreateCellStyle();
            ApplyStyleProperties(newCellStyle, workbook, style);
        }

        cell.CellStyle = newCellStyle;
    }

    /// <summary>
    /// Flattens a style into a new dictionary of 24 entries, with enum values cast to short and
    /// booleans kept as bool. Each key occurs once here, so every Set call adds a new entry.
    /// </summary>
    private static Dictionary<string, object> GetStyleProperties(CellStyleRecord style)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        SetShortProperty(result, StringTable.GetLabel(-535713014), (short)style.Alignment);
        SetShortProperty(result, StringTable.GetLabel(-535712971), (short)style.BorderBottom);
        SetShortProperty(result, StringTable.GetLabel(-535814206), (short)style.BorderDiagonal);
        SetShortProperty(result, StringTable.GetLabel(-535712936), (short)style.BorderLeft);
        SetShortProperty(result, StringTable.GetLabel(-535712951), (short)style.BorderRight);
        SetShortProperty(result, StringTable.GetLabel(-535712901), (short)style.BorderTop);
        SetShortProperty(result, StringTable.GetLabel(-535712917), style.BottomBorderColor);
        SetShortProperty(result, StringTable.GetLabel(-535713133), style.DataFormat);
        SetShortProperty(result, StringTable.GetLabel(-535814153), style.BorderDiagonalColor);
        SetShortProperty(result, StringTable.GetLabel(-535814383), (short)style.BorderDiagonalLineStyle);
        SetShortProperty(result, StringTable.GetLabel(-535713148), style.FillBackgroundColor);
        SetShortProperty(result, StringTable.GetLabel(-535713106), style.FillForegroundColor);
        SetShortProperty(result, StringTable.GetLabel(-535713080), (short)style.FillPattern);
        SetShortProperty(result, StringTable.GetLabel(-535712966), style.FontIndex);
        SetBoolProperty(result, StringTable.GetLabel(-535713030), style.IsHidden);
        SetShortProperty(result, StringTable.GetLabel(-535713033), style.Indention);
        SetShortProperty(result, StringTable.GetLabel(-535713049), style.LeftBorderColor);
        SetBoolProperty(result, StringTable.GetLabel(-535713267), style.IsLocked);
        SetShortProperty(result, StringTable.GetLabel(-535713222), style.RightBorderColor);
        SetShortProperty(result, StringTable.GetLabel(-535713247), style.Rotation);
        SetBoolProperty(result, StringTable.GetLabel(-535814337), style.ShrinkToFit);
        SetShortProperty(result, StringTable.GetLabel(-535713200), style.TopBorderColor);
        SetShortProperty(result, StringTable.GetLabel(-535713211), (short)style.VerticalAlignment);
        SetBoolProperty(result, StringTable.GetLabel(-535713171), style.WrapText);
        return result;
    }

    /// <summary>
    /// Reads every known key, so value must hold all of them; a missing key throws
    /// KeyNotFoundException from the dictionary indexer. Shorts are cast back to the matching enum
    /// types.
    /// </summary>
    private static void ApplyStyleProperties(CellStyleRecord style, IWorkbook workbook, Dictionary<string, object> value)
    {
        style.Alignment = (HorizontalAlignmentType) GetShortProperty(value, StringTable.GetLabel(-535713014));
        style.BorderBottom = (BorderLineStyle) GetShortProperty(value, StringTable.GetLabel(-535712971));
        style.BorderDiagonalColor = GetShortProperty(value, StringTable.GetLabel(-535814153));
        style.BorderDiagonal = (ReferenceDirection) GetShortProperty(value, StringTable.GetLabel(-535814206));
        style.BorderDiagonalLineStyle = (BorderLineStyle) GetShortProperty(value, StringTable.GetLabel(-535814383));
        style.BorderLeft = (BorderLineStyle) GetShortProperty(value, StringTable.GetLabel(-535712936));
        style.BorderRight = (BorderLineStyle) GetShortProperty(value, StringTable.GetLabel(-535712951));
        style.BorderTop = (BorderLineStyle) GetShortProperty(value, StringTable.GetLabel(-535712901));
        style.BottomBorderColor = GetShortProperty(value, StringTable.GetLabel(-535712917));
        style.DataFormat = GetShortProperty(value, StringTable.GetLabel(-535713133));
        style.FillBackgroundColor = GetShortProperty(value, StringTable.GetLabel(-535713148));
        style.FillForegroundColor = GetShortProperty(value, StringTable.GetLabel(-535713106));
        style.FillPattern = (FillPatternType) GetShortProperty(value, StringTable.GetLabel(-535713080));
        // The stored font index is resolved to the workbook's font at that index.
        style.SetFont(workbook.GetFontAt(GetShortProperty(value, StringTable.GetLabel(-535712966))));
        style.IsHidden = GetBoolProperty(value, StringTable.GetLabel(-535713030));
        style.Indention = GetShortProperty(value, StringTable.GetLabel(-535713033));
        style.LeftBorderColor = GetShortProperty(value, StringTable.GetLabel(-535713049));
        style.IsLocked = GetBoolProperty(value, StringTable.GetLabel(-535713267));
        style.RightBorderColor = GetShortProperty(value, StringTable.GetLabel(-535713222));
        style.Rotation = GetShortProperty(value, StringTable.GetLabel(-535713247));
        style.ShrinkToFit = GetBoolProperty(value, StringTable.GetLabel(-535814337));
        style.TopBorderColor = GetShortProperty(value, StringTable.GetLabel(-535713200));
        style.VerticalAlignment = (VerticalAlignmentType) GetShortProperty(value, StringTable.GetLabel(-535713211));
        style.WrapText = GetBoolProperty(value, StringTable.GetLabel(-535713171));
    }

    /// <summary>
    /// Parses the value's text rather than unboxing it, so any object whose ToString is a number in
    /// short range works. For example, 40000 fails to parse and yields 0, as does non-numeric text.
    /// </summary>
    private static short GetShortProperty(Dictionary<string, object> style, string key)
    {
        object value = style[key];
        short result = 0;

        if (short.TryParse(value.ToString(), out result))
            return result;
        
        return 0;
    }

    /// <summary>
    /// Same text-based read for booleans: True or False parse, and anything else gives false.
    /// </summary>
    private static bool GetBoolProperty(Dictionary<string, object> style, string key)
    {
        object value = style[key];
        bool result = false;
        if (bool.TryParse(value.ToString(), out result))
            return result;

        return false;
    }

    /// <summary>
    /// Adds the entry or overwrites it; SetBoolProperty does the same for bool values.
    /// </summary>
    private static void SetShortProperty(Dictionary<string, object> style, string key, short value)
    {
        if (style.ContainsKey(key))
            style[key] = value;
        else
            style.Add(key, value);
    }

    private static void SetBoolProperty(Dictionary<string, object> style, string key, bool value)
    {
        if (style.ContainsKey(key))
            style[key] = value;
        else
            style.Add(key, value);
    }

    /// <summary>
    /// Rewrites the cell's text with every replacement whose pattern occurs in it. New rich text is
    /// stored only if at least one pattern was found; otherwise the cell is left as it was.
    /// </summary>
    public static ICell NormalizeCellText(ICell cell)
    {
        string value = cell.RichStringCellValue.String;
        int index;
        bool changed = false;
        TextReplacement replacement;
        string pattern;
        // Presence is tested on a lowercased copy of the original text with ordinal comparison,
        // while Replace runs on the current text, which is not lowercased.
        string lowerValue = value.ToLower();
        for (index = 0; index < replacements.Length; index++)
        {
            replacement = replacements[index];
            pattern = replacement.Pattern;
            if (lowerValue.IndexOf(pattern, StringComparison.Ordinal) != -1)
            {
                // Each replacement works on the output of the previous one, in array order.
                value = value.Replace(pattern, replacement.Replacement);
                changed = true;
            }
        }

        if (changed)
            cell.SetCellValue(cell.Row.Sheet.Workbook.GetCreationHelper().CreateRichTextString(value));
        
        return cell;
    }

    private static TextReplacement CreateReplacement(string a, string b)
    {
        return new TextReplacement(a, b);
    }

    /// <summary>
    /// Pattern is the full text searched for, built by placing the entity between two fixed labels;
    /// Replacement is inserted as given.
    /// </summary>
    private sealed class TextReplacement
    {
        public string Pattern;
        public string Replacement;

        public TextReplacement(string entity, string replacement)
        {
            this.Pattern = StringTable.GetLabel(-535714242) + entity + StringTable.GetLabel(-535713547);
            this.Replacement = replacement;
        }
    }
}
