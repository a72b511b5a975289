/*
 * Parses an XML part into a ReferenceShifter model and, in Commit, hands that model to the
 * workbook's sheet model as print options. Write builds an instance and runs the base processor's
 * adcp on it. Model exposes the content to the base class, and IsEnabled always returns true.
 * Parsing goes four levels deep: top-level children are groups or plain labels, groups hold rows,
 * rows hold defined names, and defined names hold a reference, a comment and cell positions. All
 * element names come from StringTable.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal sealed class WorkbookTableWriter : DocumentProcessor
{
    private readonly ExcelFile workbook;
    /// <summary>
    /// A new instance is made for each writer, so every Write call starts from empty content.
    /// </summary>
    private readonly ReferenceShifter content = new ReferenceShifter();

    private WorkbookTableWriter(string path, PackageLoadContext context, ExcelFile workbook) : base(path, context)
    {
        this.workbook = workbook;
    }

    public static void Write(string path, PackageLoadContext context, ExcelFile workbook)
    {
        new WorkbookTableWriter(path, context, workbook).adcp();
    }

    protected override bool IsEnabled() => true;

    protected override UniqueItemSet Model() => content;

    protected override void ReadRows(XElementHandle element)
    {
        // Children with the group name become sections. Any other top-level child is not skipped
        // but kept as a text label.
        var children = element.TakeNodes().blqj();

        try
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.GetLocalName() == StringTable.GetLabel(-535050663))
                    ReadGroup(child);
                else
                    content.GetLabels().Add(child.TakeText());
            }
        }
        finally
        {
            // Disposing in finally releases the enumerator even if parsing a child throws; each
            // Read method repeats this pattern.
            children.Dispose();
        }
    }

    void ReadGroup(XElementHandle element)
    {
        var group = new NamedItemGroup();
        group.SetName(element[StringTable.GetLabel(-535819296)]);

        var children = element.TakeNodes().blqj();
        try
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                // Children with other names are ignored here, unlike at the top level.
                if (child.GetLocalName() == StringTable.GetLabel(-535680095))
                    group.GetItems().Add(ReadRow(child));
            }
        }
        finally
        {
            children.Dispose();
        }

        // The group is added only after all its rows have parsed, so a failure leaves no partial
        // group in the sections.
        content.GetSections().Add(group);
    }

    static RowModel ReadRow(XElementHandle element)
    {
        var row = new RowModel();
        row.ayxn(element[StringTable.GetLabel(-535050665)]);

        var children = element.TakeNodes().blqj();
        try
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.GetLocalName() == StringTable.GetLabel(-535050685))
                    row.ayxo().Add(ReadDefinedName(child));
            }
        }
        finally
        {
            children.Dispose();
        }

        return row;
    }

    static DefinedNameInfo ReadDefinedName(XElementHandle element)
    {
        var info = new DefinedNameInfo();
        info.SetName(element[StringTable.GetLabel(-535599838)]);

        var children = element.TakeNodes().blqj();
        try
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                var name = child.GetLocalName();
                // A later reference or comment child overwrites an earlier one, while positions
                // accumulate in document order.
                if (name == StringTable.GetLabel(-535599790))
                    info.SetReference(child.TakeValue());
                else if (name == StringTable.GetLabel(-535050628))
                    info.SetComment(child.TakeValue());
                else if (name == StringTable.GetLabel(-535819655))
                    info.GetEntries().Add(ReadPosition(child));
            }
        }
        finally
        {
            children.Dispose();
        }

        return info;
    }

    static CellPosition2 ReadPosition(XElementHandle element)
    {
        var position = new CellPosition2();
        int row, column;
        CellRange.coie(element[StringTable.GetLabel(-535606900)], out row, out column);
        position.sev(row);
        position.ses(column);
        position.sex(element.davv(StringTable.GetLabel(-535622568)));
        return position;
    }

    protected override void Commit()
    {
        // When deqx is not a SheetModel, nothing is committed and the parsed content is dropped.
        var sheet = workbook.deqx as SheetModel;
        if (sheet != null)
            sheet.SetPrintOptions(content);
    }
}
