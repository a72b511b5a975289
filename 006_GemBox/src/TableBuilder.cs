/*
 * Builds a GemBox.Document Table from an XML element read through XmlElementReader. Attribute keys
 * and child content names are compared with resource strings. A style-reference attribute value is
 * looked up in one of the StyleResolver2 dictionaries to pick up table, row, cell or column
 * formatting. Every other attribute is passed to DocumentExtensions6.Touch. BuildTable drives the
 * process: it reads the table attributes, then goes through the child names, adding columns and
 * rows, while rows add cells and cells add paragraph blocks. Each table, row and cell is created
 * with elements.bycj().
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal static class TableBuilder
{
    /// <summary>
    /// Handles three attribute keys: a format reference, a column span and a row span. All
    /// remaining keys go to Touch. Cell blocks are added after all attributes have been read.
    /// </summary>
    private static TableCell BuildCell(XmlElementReader specialElement, StyleResolver2 elements)
    {
        TableCell tableCell = new TableCell(elements.bycj());
        foreach (KeyValuePair<string, string> attribute in specialElement.GetAttributes())
        {
            switch (attribute.Key)
            {
                case string key when key == ResourceStrings.GetString(-1864989948):
                    CellDefinition format;
                    // An unknown format name leaves the cell format unset instead of throwing.
                    if (elements.GetHyperlinks().TryGetValue(attribute.Value, out format))
                        tableCell.CellFormat = new TableCellFormat(format.bywl());
                    break;
                case string key when key == ResourceStrings.GetString(-1864989827):
                    // Spans are parsed with the invariant culture. Text that is not an integer
                    // throws FormatException, and a value too large for int throws
                    // OverflowException.
                    tableCell.ColumnSpan = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                    break;
                case string key when key == ResourceStrings.GetString(-1864989862):
                    tableCell.RowSpan = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                    break;
                default:
                    DocumentExtensions6.Touch(attribute.Key);
                    break;
            }
        }

        // Blocks are added in the order the paragraph factory yields them.
        foreach (BlockState block in ParagraphFactory.EnumerateFieldElements(specialElement, elements))
            tableCell.Blocks.Add(block.GetBlock());

        return tableCell;
    }

    /// <summary>
    /// Returns null unless the format attribute names an entry in the GetFrames dictionary. If
    /// several attributes match, the last one wins.
    /// </summary>
    private static TableColumn FindColumn(XmlElementReader specialElement, StyleResolver2 elements)
    {
        TableColumn tableColumn = null;
        foreach (KeyValuePair<string, string> attribute in specialElement.GetAttributes())
        {
            switch (attribute.Key)
            {
                // This key is accepted on purpose and is not passed to Touch.
                case string key when key == ResourceStrings.GetString(-1864989766):
                    break;
                case string key when key == ResourceStrings.GetString(-1864989948):
                    ColumnDefinition format;
                    if (elements.GetFrames().TryGetValue(attribute.Value, out format))
                        tableColumn = format.cfng();
                    break;
                default:
                    DocumentExtensions6.Touch(attribute.Key);
                    break;
            }
        }

        return tableColumn;
    }

    /// <summary>
    /// A lazy iterator that yields one FindColumn result for each child content equal to the column
    /// name. Other children are skipped.
    /// </summary>
    private static IEnumerable<TableColumn> EnumerateColumns(XmlElementReader specialElement, StyleResolver2 elements)
    {
        foreach (var child in specialElement.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864989901))
            {
                yield return FindColumn(specialElement, elements);
            }
        }
    }

    private static IEnumerable<TableRow> EnumerateRows(XmlElementReader specialElement, StyleResolver2 elements)
    {
        foreach (var child in specialElement.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864989910))
            {
                yield return BuildRow(specialElement, elements);
            }
        }
    }

    /// <summary>
    /// Only the format attribute is recognised, and it is looked up in GetParagraphFormats. Cells
    /// are added in child order, one for each child matching the cell name.
    /// </summary>
    private static TableRow BuildRow(XmlElementReader specialElement, StyleResolver2 elements)
    {
        TableRow tableRow = new TableRow(elements.bycj());
        foreach (KeyValuePair<string, string> attribute in specialElement.GetAttributes())
        {
            switch (attribute.Key)
            {
                case string key when key == ResourceStrings.GetString(-1864989948):
                    NumberingSet format;
                    if (elements.GetParagraphFormats().TryGetValue(attribute.Value, out format))
                        tableRow.RowFormat = new TableRowFormat(format.aawv());
                    break;
                default:
                    DocumentExtensions6.Touch(attribute.Key);
                    break;
            }
        }

        foreach (var child in specialElement.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864989818))
            {
                tableRow.Cells.Add(BuildCell(specialElement, elements));
            }
        }

        return tableRow;
    }

    /// <summary>
    /// The format lookup uses GetHeaders. When it finds an entry, BeginStory is called with that
    /// entry's bhve value before the table format is assigned.
    /// </summary>
    public static Table BuildTable(XmlElementReader specialElement, StyleResolver2 elements)
    {
        var table = new Table(elements.bycj());
        foreach (KeyValuePair<string, string> attribute in specialElement.GetAttributes())
        {
            switch (attribute.Key)
            {
                case string key when key == ResourceStrings.GetString(-1864989948):
                    FrameStyleSet format;
                    if (elements.GetHeaders().TryGetValue(attribute.Value, out format))
                    {
                        elements.BeginStory(format.bhve());
                        table.TableFormat = new TableFormat(format.bnwy());
                    }
                    break;
                default:
                    DocumentExtensions6.Touch(attribute.Key);
                    break;
            }
        }

        // Children are handled in document order. One name adds a group of columns and another
        // adds a group of rows. A child with the row name itself adds a single row directly, so
        // rows may appear both inside and outside a group. Children with any other name are
        // ignored.
        foreach (var child in specialElement.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864989697))
            {
                foreach (var column in EnumerateColumns(specialElement, elements))
                    table.Columns.Add(column);
            }
            else if (child == ResourceStrings.GetString(-1864989739))
            {
                foreach (var row in EnumerateRows(specialElement, elements))
                    table.Rows.Add(row);
            }
            else if (child == ResourceStrings.GetString(-1864989910))
            {
                table.Rows.Add(BuildRow(specialElement, elements));
            }
        }

        return table;
    }
}
