/*
 * An area reference tied to one sheet or a range of sheets, optionally in an external workbook
 * given by number, where -1 means none. firstRef holds the first sheet name; name holds the last
 * sheet of a range and stays null for a single sheet. ToFormulaText writes the bracketed workbook
 * number, then the sheet or the first:last range (each name as AppendSheetName writes it), then
 * '!' and the area text. Example: workbook 2 and sheets Jan to Mar give [2], Jan:Mar, !, then the
 * area.
 */
using External.NPOI.SS.Formula.PTG;
using System;
using System.Text;

internal sealed class SheetAreaReference : AreaPtgBase, INamedObject, IAreaReference
{
    private int externalWorkbook = -1;
    private String? firstRef;
    private String? name;

    public SheetAreaReference(int externalWorkbookNumber, SheetIdentifier firstArea, String refFirstArea)
        : this(externalWorkbookNumber, firstArea, new FormulaReader(refFirstArea))
    {
    }

    /// <summary>
    /// Every other public constructor ends here: overloads without a workbook number pass -1, and
    /// the string overloads wrap the text in a FormulaReader.
    /// </summary>
    public SheetAreaReference(int externalWorkbookNumber, SheetIdentifier firstArea, FormulaReader refFirstArea)
        : base(refFirstArea)
    {
        externalWorkbook = externalWorkbookNumber;

        firstRef = firstArea.GetSheetName().GetText();
        if (firstArea is SheetRangeIdentifier sheetRange)
        {
            name = sheetRange.GetLastSheetName().GetText();
        }
    }

    public SheetAreaReference(SheetIdentifier firstArea, String strRef)
        : this(firstArea, new FormulaReader(strRef))
    {
    }

    public SheetAreaReference(SheetIdentifier firstArea, FormulaReader refFirstArea)
        : this(-1, firstArea, refFirstArea)
    {
    }

    /// <summary>
    /// Used only by Clone, which sets every field itself.
    /// </summary>
    private SheetAreaReference() { }

    /// <summary>
    /// Builds a diagnostic description, not formula syntax; ToFormulaText gives the formula form.
    /// </summary>
    public override String ToString()
    {
        var buffer = new StringBuilder();
        _ = buffer.Append(GetType().Name);
        _ = buffer.Append(StringTable.GetLabel(-535622967));

        if (externalWorkbook >= 0)
        {
            _ = buffer.Append(StringTable.GetLabel(-535622967));
            _ = buffer.Append(StringTable.GetLabel(-535691560)).Append(GetExternalWorkbookNumber());
            _ = buffer.Append(StringTable.GetLabel(-535625532));
        }

        _ = buffer.Append(StringTable.GetLabel(-535691576)).Append(GetFirstRef());
        if (name is not null)
        {
            _ = buffer.Append(StringTable.GetLabel(-535680592));
            _ = buffer.Append(StringTable.GetLabel(-535691576)).Append(name);
        }
        _ = buffer.Append(StringTable.GetLabel(-535691424));
        _ = buffer.Append(FormatAreaText());
        _ = buffer.Append(']');

        return buffer.ToString();
    }

    public int GetExternalWorkbookNumber() => externalWorkbook;

    public String? GetFirstRef() => firstRef;

    public void SetFirstRef(String? value) { firstRef = value; }

    public String? GetName() => name;

    public void SetName(String? value) { name = value; }

    public String GetEncodedText() => FormatAreaText();

    public override String ToFormulaText()
    {
        var buffer = new StringBuilder();
        if (externalWorkbook >= 0)
        {
            _ = buffer.Append('[');
            _ = buffer.Append(externalWorkbook);
            _ = buffer.Append(']');
        }

        RefWriter.AppendSheetName(buffer, firstRef);
        if (name is not null)
        {
            _ = buffer.Append(':');
            RefWriter.AppendSheetName(buffer, name);
        }
        _ = buffer.Append('!');
        _ = buffer.Append(FormatAreaText());

        return buffer.ToString();
    }

    public override Object Clone()
    {
        var clone = new SheetAreaReference();

        // CopyTo copies the base area state first, and this type's three fields are copied after
        // it.
        CopyTo(clone);
        clone.externalWorkbook = externalWorkbook;
        clone.firstRef = firstRef;
        clone.name = name;

        return clone;
    }

    public override int GetPtgSize() => 1;

    /// <summary>
    /// Always throws InvalidOperationException, so this reference cannot be written with a
    /// BiffWriter.
    /// </summary>
    public override void WriteTo(BiffWriter writer)
    {
        throw new InvalidOperationException(StringTable.GetLabel(-535691579));
    }
}
