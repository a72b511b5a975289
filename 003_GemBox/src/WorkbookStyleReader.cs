/*
 * Reads XML entries into the workbook. Each matching entry becomes a CellText, either plain text
 * or a list of formatted runs, and is added to the load context; certain extra child elements are
 * kept as raw XML against that item. Import builds the reader and runs it. The base class drives
 * ReadNodes and ApplyStyles, and ApplyStyles stores the style table back on the workbook.
 */
using GemBox.Spreadsheet;
using System;

internal sealed class WorkbookStyleReader : DocumentProcessor
{
    private readonly ExcelFile workbook;
    private readonly SheetModel styleTable;

    private WorkbookStyleReader(string path, PackageLoadContext loadContext, ExcelFile workbook)
        : base(path, loadContext)
    {
        this.workbook = workbook;
        // Reuses the workbook's existing table when it is a SheetModel, so earlier entries are
        // kept; otherwise it starts a new table.
        this.styleTable = workbook.StyleData as SheetModel ?? new SheetModel();
    }

    public static void Import(string path, PackageLoadContext loadContext, ExcelFile workbook)
    {
        new WorkbookStyleReader(path, loadContext, workbook).Run();
    }

    protected override bool IsEnabled()
    {
        return true;
    }

    protected override UniqueItemSet GetStyleTable()
    {
        return this.styleTable;
    }

    protected override void ReadNodes(XElementHandle node)
    {
        this.ReadEntries(node);
    }

    protected override void ApplyStyles()
    {
        if (this.workbook != null)
        {
            this.workbook.StyleData = this.styleTable;
        }
    }

    /// <summary>
    /// Children with any other local name are ignored.
    /// </summary>
    private void ReadEntries(XElementHandle node)
    {
        foreach (XElementHandle current in node.TakeNodes())
        {
            if (current.GetLocalName() == StringTable.GetLabel(-535811480))
            {
                this.ReadEntry(current);
            }
        }
    }

    /// <summary>
    /// A text element must come first and appear only once; a second one, or one after any run,
    /// throws. When text comes before runs, it becomes a first run with no format, so the entry
    /// keeps its order.
    /// </summary>
    private void ReadEntry(XElementHandle entry)
    {
        string header = null;
        TextRuns runs = null;
        PropertyBag extras = null;
        bool hasHeader = false;
        bool hasFormats = false;
        foreach (XElementHandle current in entry.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535599838))
            {
                if (hasHeader | hasFormats)
                {
                    throw new InvalidOperationException(StringTable.GetLabel(-535064748));
                }
                header = UnicodeEscaper.UnescapeUnicode(current.TakeValue());
                hasHeader = true;
            }
            else if (name == StringTable.GetLabel(-535606900))
            {
                if (runs == null)
                {
                    runs = new TextRuns(this.workbook);
                }
                if (hasHeader && (header != null))
                {
                    runs.Append(new FontSpec(this.workbook, header, null));
                    // Cleared so that a later run does not prepend the same text again.
                    header = null;
                }
                runs.Append(ReadFontNode(this.workbook, current));
                hasFormats = true;
            }
            else if ((name == StringTable.GetLabel(-535064791)) || (name == StringTable.GetLabel(-535064797)))
            {
                // Kept only when the base class keeps unknown parts; otherwise these elements are
                // dropped.
                if (base.KeepsUnknownParts())
                {
                    if (extras == null)
                    {
                        extras = new PropertyBag();
                    }
                    extras[current.GetLocalName()] = base.ReadRawXml(current.TakeText());
                }
            }
        }
        // Runs take priority over text; an entry with neither yields a CellText built from null.
        CellText item = (runs != null) ? new CellText(runs) : new CellText(header);
        base.GetLoadContext().GetWorksheets().Add(item);
        if (extras != null)
        {
            // Extras are keyed by the CellText instance just added.
            this.styleTable.GetStyleOptions()[item] = extras;
        }
    }

    /// <summary>
    /// Reads an optional format element and an optional text element in any order, and a repeated
    /// element overwrites the earlier one. When the format is absent, the returned FontSpec has a
    /// null format and HasFont reports false.
    /// </summary>
    internal static FontSpec ReadFontNode(ExcelFile workbook, XElementHandle node)
    {
        string header = null;
        CharacterFormat dataFormat = null;
        foreach (XElementHandle current in node.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535085175))
            {
                dataFormat = CellStyleReader.ReadFont(current, StringTable.GetLabel(-535064714), null);
                continue;
            }
            if (name == StringTable.GetLabel(-535599838))
            {
                header = UnicodeEscaper.UnescapeUnicode(current.TakeValue());
            }
        }
        return new FontSpec(workbook, header, dataFormat);
    }
}
