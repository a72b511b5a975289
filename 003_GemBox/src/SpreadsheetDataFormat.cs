/*
 * Writes an XML part describing either a whole workbook or an embedded object, chosen by the
 * runtime type of the object passed to Serialize. Serialize builds a one-use writer and returns
 * the result of the inherited Save. WriteContent enters WriteRoot, which declares two namespaces
 * and branches on that type. For a workbook it adds a relationship to the given part, then writes
 * sheet names, defined names and per-sheet cell data in that order, turning each cell value into
 * an optional type label and a text through GetTypeAndText. For an embedded object it writes the
 * relationship, the ProgId and a fixed nested settings element.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet;

#region SpreadsheetDataFormat

internal sealed class SpreadsheetDataFormat : ImagePartWriter
{
    #region Fields

    /// <summary>
    /// Holds either an ExcelFile or an ExcelEmbeddedObject. The WorkbookFile and EmbeddedObject
    /// properties cast it with as, so the one that does not match returns null.
    /// </summary>
    private readonly object excelFileOrEmbeddedObject;
    /// <summary>
    /// Target of the relationship that WriteWorkbook and WriteEmbeddedObject each add.
    /// </summary>
    private readonly string thisPartName;
    /// <summary>
    /// When not null, both branches use this as the relationship type; null selects each branch's
    /// default type.
    /// </summary>
    private readonly string thisRelsPartName;

    #endregion

    #region Static members

    /// <summary>
    /// Builds a writer for a single part and returns what the inherited Save returns. The instance
    /// is not kept, so each part needs its own call.
    /// </summary>
    public static string Serialize(WorkbookWriter serializer, object excelFileOrEmbeddedObject, string partName, string relsPartName)
    {
        return new SpreadsheetDataFormat(serializer, excelFileOrEmbeddedObject, partName, relsPartName).Save();
    }

    #endregion

    #region Constructors

    private SpreadsheetDataFormat(WorkbookWriter serializer, object excelFileOrEmbeddedObject, string partName, string relsPartName)
        : base(serializer)
    {
        this.excelFileOrEmbeddedObject = excelFileOrEmbeddedObject;
        this.thisPartName = partName;
        this.thisRelsPartName = relsPartName;
    }

    #endregion

    #region Properties

    private ExcelFile WorkbookFile
    {
        get { return this.excelFileOrEmbeddedObject as ExcelFile; }
    }

    private ExcelEmbeddedObject EmbeddedObject
    {
        get { return this.excelFileOrEmbeddedObject as ExcelEmbeddedObject; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Always reports that the part should be written, whatever object it holds.
    /// </summary>
    protected override bool ShouldWrite()
    {
        return true;
    }

    protected override UniqueItemSet GetParts()
    {
        return null;
    }

    /// <summary>
    /// Uses the workbook's own part path. For an embedded object, or when that path is null, it
    /// falls back to a fixed label.
    /// </summary>
    protected override string GetBaseName()
    {
        return this.WorkbookFile?.GetPartPath() ?? StringTable.GetLabel(-535071567);
    }

    protected override string GetContentType()
    {
        return FunctionDescriptors.FunctionEntry12.GetContentType();
    }

    protected override void WriteContent(XmlWriter2 writer)
    {
        this.WriteRoot(writer);
    }

    void WriteRoot(XmlWriter2 writer)
    {
        writer.WriteStartElement(FunctionDescriptors.FunctionEntry12.GetRootElement());
        writer.WriteNamespace(FunctionDescriptors.FunctionEntry12.GetPrefix(), FunctionDescriptors.FunctionEntry12.GetNamespace());
        writer.WriteNamespace(RelationshipDescriptors.Instance.GetPrefix(), RelationshipDescriptors.Instance.GetNamespace());

        // The branch is picked by runtime type. Any other object leaves the root element empty,
        // although its namespaces are still declared.
        var value = this.excelFileOrEmbeddedObject;
        if (value is ExcelFile)
            this.WriteWorkbook(writer);
        else if (value is ExcelEmbeddedObject)
            this.WriteEmbeddedObject(writer);

        writer.WriteEndElement();
    }

    void WriteWorkbook(XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535072156));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535079371), RelationshipDescriptors.Instance.GetNamespace());

        // A non-null thisRelsPartName overrides the default relationship type. The id of the
        // relationship just added becomes the attribute value, so the relationship exists before
        // any child element is written.
        var relationshipType = this.thisRelsPartName ?? FunctionDescriptors.FunctionEntry20.GetRelationshipType();
        writer.WriteAttribute<string>(StringTable.GetLabel(-535082666), this.GetRelations().AddRelationship(null, relationshipType, this.thisPartName, true).GetId());

        // These three children are written in this fixed order as siblings inside the workbook
        // element.
        this.WriteSheetNames(writer);
        this.WriteDefinedNames(writer);
        this.WriteSheetData(writer);

        writer.WriteEndElement();
    }

    void WriteSheetNames(XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071355));

        foreach (ExcelWorksheet worksheet in this.WorkbookFile.Worksheets)
            WriteSheetName(writer, worksheet);

        writer.WriteEndElement();
    }

    static void WriteSheetName(XmlWriter2 writer, ExcelWorksheet worksheet)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071284));
        ChartDrawingHelper.WriteAttribute(writer, StringTable.GetLabel(-535384733), worksheet.Name);
        writer.WriteEndElement();
    }

    void WriteDefinedNames(XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071306));

        foreach (DefinedName definedName in this.WorkbookFile.DefinedNames)
        {
            // A LocalSheetIndex of -1 marks a global name; any other value makes the name local to
            // that sheet.
            bool isGlobal = true;
            int sheetIndex = definedName.LocalSheetIndex;
            if (sheetIndex != -1)
                isGlobal = false;

            // Local names are written only when their index is not greater than the worksheet
            // count. With 3 worksheets, a name at index 2 is written and one at index 4 is
            // dropped.
            if (isGlobal || sheetIndex <= this.WorkbookFile.Worksheets.Count)
                WriteDefinedName(writer, definedName.Value, sheetIndex, definedName.Name, isGlobal);
        }

        writer.WriteEndElement();
    }

    static void WriteDefinedName(XmlWriter2 writer, string value, int sheetIndex, string name, bool isGlobal)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071236));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535606557), name);
        // The stored value is written with a fixed label in front of it.
        writer.WriteAttribute<string>(StringTable.GetLabel(-535071250), StringTable.GetLabel(-535704661) + value);

        // Only local names carry the sheet index attribute.
        if (!isGlobal)
            writer.WriteAttribute<int>(StringTable.GetLabel(-535071459), sheetIndex);

        writer.WriteEndElement();
    }

    void WriteSheetData(XmlWriter2 writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071271));

        foreach (ExcelWorksheet worksheet in this.WorkbookFile.Worksheets)
            this.WriteSheet(writer, worksheet);

        writer.WriteEndElement();
    }

    void WriteSheet(XmlWriter2 writer, ExcelWorksheet worksheet)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535071477));
        writer.WriteAttribute<int>(StringTable.GetLabel(-535071459), worksheet.Index);

        // Every row index below Rows.Count is visited. Rows with no allocated cells, or with only
        // null contents, are skipped, so no empty row elements are written.
        int rowCount = worksheet.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            ExcelCellCollection cells = worksheet.Rows[rowIndex].AllocatedCells;
            if (IsEmpty(cells))
                continue;

            writer.WriteStartElement(StringTable.GetLabel(-535732551));
            writer.WriteAttribute<string>(StringTable.GetLabel(-535606900), ExcelRowCollection.RowIndexToName(rowIndex));

            foreach (ExcelCell cell in cells)
            {
                // Cells whose content value is null are left out, so a written row may hold fewer
                // cell elements than it has allocated cells.
                if (cell.GetCellContent().GetValue() != null)
                    this.WriteCell(writer, cell);
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    void WriteCell(XmlWriter2 writer, ExcelCell cell)
    {
        object value = cell.Value;

        writer.WriteStartElement(StringTable.GetLabel(-535719046));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535606900), CellRange.RowColumnToPosition(cell.Row.Index, cell.Column.Index));

        // text stays null when the value is null. In that case neither the type attribute nor the
        // value element is written, and the cell element holds only its reference.
        string text = null;
        if (value != null)
        {
            string type;
            this.GetTypeAndText(value, out type, out text);

            // A null type leaves the attribute out. This happens for in-range integers, finite
            // numbers and dates.
            if (type != null)
                writer.WriteAttribute<string>(StringTable.GetLabel(-535599838), type);
        }

        if (text != null)
            writer.WriteElementValue<string>(StringTable.GetLabel(-535599790), text);

        writer.WriteEndElement();
    }

    /// <summary>
    /// A row counts as empty when it has no allocated cells or when every cell content is null.
    /// </summary>
    static bool IsEmpty(ExcelCellCollection cells)
    {
        if (cells.Count == 0)
            return true;

        if (HasNoContent(cells))
            return true;

        return false;
    }

    static bool HasNoContent(ExcelCellCollection cells)
    {
        foreach (CellContent content in cells.Contents)
        {
            if (content != null)
                return false;
        }

        return true;
    }

    void GetTypeAndText(object value, out string type, out string text)
    {
        type = null;

        // GetTypeCode also replaces value through its out parameter, and every cast below applies
        // to that replaced value.
        TypeCode typeCode = Utilities.GetTypeCode(value, out value);
        switch (typeCode)
        {
            case TypeCode.Int64:
                {
                    long number = (long)value;
                    // Integers beyond plus or minus 10^15 get the same type label as strings. For
                    // example, 2,000,000,000,000,000 is written with that label, while 12345 is
                    // written with no type.
                    if (number < -1000000000000000L || number > 1000000000000000L)
                    {
                        type = StringTable.GetLabel(-535071361);
                        text = value.ToString();
                        return;
                    }

                    text = value.ToString();
                    return;
                }

            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
                text = value.ToString();
                return;

            case TypeCode.Single:
                {
                    float number = (float)value;
                    // NaN and both infinities get a fixed pair of type and text.
                    // GetNumberTypeAndText uses the same pair for doubles.
                    if (float.IsNaN(number) || float.IsInfinity(number))
                    {
                        type = StringTable.GetLabel(-535599678);
                        text = StringTable.GetLabel(-535717502);
                        return;
                    }

                    // Finite floats use the same format label as doubles, under invariant culture,
                    // so the decimal separator does not depend on the current culture.
                    text = number.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
                    return;
                }

            case TypeCode.Double:
                GetNumberTypeAndText((double)value, out type, out text);
                return;

            case TypeCode.Decimal:
                {
                    decimal number = (decimal)value;
                    // Zero with a scale is normalized: 0.00m compares equal to decimal.Zero and is
                    // replaced by default(decimal), so the text is 0 instead of 0.00.
                    if (number == decimal.Zero)
                        number = default(decimal);

                    text = number.ToString(CultureInfo.InvariantCulture);
                    return;
                }

            case TypeCode.Boolean:
                type = StringTable.GetLabel(-535599654);
                // Booleans get their own type label and one of two fixed texts.
                text = (bool)value ? StringTable.GetLabel(-535703666) : StringTable.GetLabel(-535580147);
                return;

            case TypeCode.String:
                type = StringTable.GetLabel(-535071361);
                text = (string)value;
                return;

            case TypeCode.DateTime:
                // Dates are converted to a number using the workbook's 1904 date system flag and
                // then written like a double. WorkbookFile is non-null here because cells are only
                // written from WriteWorkbook.
                GetNumberTypeAndText(Utilities.GetEncodedDateTime((DateTime)value, this.WorkbookFile.Use1904DateSystem), out type, out text);
                return;

            case TypeCode.DBNull:
                // DBNull yields neither a type nor a text, so WriteCell writes a bare cell
                // element.
                text = type = null;
                return;

            default:
                // Any other type is written as its ToString text with the string type label.
                type = StringTable.GetLabel(-535071361);
                text = value.ToString();
                return;
        }
    }

    /// <summary>
    /// Shared by doubles and encoded dates. Non-finite values get the fixed type and text pair.
    /// Finite values get no type, and their text uses the shared format under invariant culture.
    /// </summary>
    static void GetNumberTypeAndText(double number, out string type, out string text)
    {
        if (double.IsNaN(number) || double.IsInfinity(number))
        {
            type = StringTable.GetLabel(-535599678);
            text = StringTable.GetLabel(-535717502);
            return;
        }

        type = null;
        text = number.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
    }

    void WriteEmbeddedObject(XmlWriter2 writer)
    {
        // Returns without writing anything when the object is not an ExcelEmbeddedObject.
        if (this.EmbeddedObject == null)
            return;

        writer.WriteStartElement(StringTable.GetLabel(-535071337));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535079371), RelationshipDescriptors.Instance.GetNamespace());

        // As in WriteWorkbook, a non-null thisRelsPartName overrides the default, which here is
        // the OLE object relationship type.
        var relationshipType = this.thisRelsPartName ?? StandardDescriptors.OleObject.GetRelationshipType();
        writer.WriteAttribute<string>(StringTable.GetLabel(-535082666), this.GetRelations().AddRelationship(null, relationshipType, this.thisPartName, true).GetId());
        writer.WriteAttribute<string>(StringTable.GetLabel(-535071541), this.EmbeddedObject.ProgId);

        writer.WriteStartElement(StringTable.GetLabel(-535071496));

        writer.WriteStartElement(StringTable.GetLabel(-535071497));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535606557), StringTable.GetLabel(-535606213));

        // The icon attribute is added only when ShowAsIcon is set; the two attributes after it are
        // always written.
        if (this.EmbeddedObject.ShowAsIcon)
            writer.WriteAttribute<string>(StringTable.GetLabel(-535369858), StringTable.GetLabel(-535703666));

        writer.WriteAttribute<string>(StringTable.GetLabel(-535071515), StringTable.GetLabel(-535703666));
        writer.WriteAttribute<string>(StringTable.GetLabel(-535071726), StringTable.GetLabel(-535703666));

        // These three end calls close, in order, the inner element, its container and the object
        // element.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion
}

#endregion
