/*
 * Turns one PivotTable and its cached options into a nested series of labelled values through an
 * XmlWriter2, taking every label from StringTable. Generate builds a writer for one table and
 * returns Save(); the base class calls back into the overrides, and __n546749efbe846b8c2225d935
 * hands control to WriteDefinition. WriteDefinition writes the table-level values first. It then
 * calls the section writers in a fixed order: location, pivot fields, row and column fields with
 * their axis items, page fields, data fields, formats, style and filters. Stored extension strings
 * from the options are spliced in at set points along the way. Every bnna call in a method is
 * matched by a bnnb call in the same method, so the helpers can be nested freely.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

/// <summary>
/// The constructor is private, so Generate is the only way to create an instance, and each instance
/// serves a single pivot table.
/// </summary>
internal sealed class PivotTableWriter : ImagePartWriter
{
    /// <summary>
    /// The table being serialized. It is set once in the constructor and read by almost every
    /// instance method.
    /// </summary>
    PivotTable pivotTable;
    /// <summary>
    /// Cached options for the table. This is never null: when the table's ctee is not a
    /// PivotCacheOptions, a fresh default instance is used. Its nullable getters then supply the
    /// optional values and the fallback defaults seen below.
    /// </summary>
    readonly PivotCacheOptions options;
    PivotTableWriter(WorkbookWriter workbookWriter, PivotTable pivotTable) : base(workbookWriter)
    {
        this.pivotTable = pivotTable;
        // The 'as' cast yields null for any other type, and the ?? falls back to a new instance.
        // Later code can therefore dereference options without null checks.
        this.options = pivotTable.ctee as PivotCacheOptions ?? new PivotCacheOptions();
    }
    /// <summary>
    /// Static entry point. It creates a writer bound to workbookWriter and pivotTable and returns
    /// whatever the base class's Save produces.
    /// </summary>
    public static string Generate(WorkbookWriter workbookWriter, PivotTable pivotTable)
    {
        return new PivotTableWriter(workbookWriter, pivotTable).Save();
    }
    /// <summary>
    /// Returns true unconditionally, so a pivot table handed to Generate is never skipped by this
    /// check.
    /// </summary>
    protected override bool ShouldWrite()
    {
        return true;
    }
    /// <summary>
    /// Hands the shared options object to the base class as its UniqueItemSet.
    /// </summary>
    protected override UniqueItemSet GetParts()
    {
        return options;
    }
    protected override string GetBaseName()
    {
        return StringTable.GetLabel(-535066143);
    }
    protected override string __n97ad30ceee43cbb42015c30d()
    {
        return FunctionDescriptors.PivotNames.bpbc();
    }
    /// <summary>
    /// The base class's write hook. It delegates straight to WriteDefinition, which produces the
    /// whole output for the table.
    /// </summary>
    protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
    {
        WriteDefinition(writer);
    }
    /// <summary>
    /// Writes the outermost block for the table. Its attributes are mostly conditional: a value is
    /// emitted only when it differs from what the code treats as the default, or when the options
    /// hold a value for it. After the attributes come the child sections in a fixed order, with
    /// stored extension strings interleaved.
    /// </summary>
    void WriteDefinition(XmlWriter2 writer)
    {
        writer.bnna(FunctionDescriptors.PivotNames.bpbh());
        writer.bnnh(FunctionDescriptors.PivotNames.bpbg(), FunctionDescriptors.PivotNames.bpbd());
        writer.bnnf(StringTable.GetLabel(-535606557), pivotTable.Name);
        // Scans the package's cache list for the entry whose cuwe() is this table's PivotCache.
        // Each match writes that entry's cuwg() value and registers a relation built from this
        // part's name and the entry's cuwi(). The loop has no break, so several matching entries
        // would each produce both.
        for (int i = 0; i < this.GetPackage().cutg().Count; i++)
        {
            if (this.GetPackage().cutg()[i].cuwe() == pivotTable.PivotCache)
            {
                writer.bnnf(StringTable.GetLabel(-535068477), this.GetPackage().cutg()[i].cuwg());
                this.GetRelations().azqa(null, FunctionDescriptors.PivotFilterNames.bpbe(), FieldNameResolver.bpfv(this.PartName(), this.GetPackage().cutg()[i].cuwi()), false);
            }
        }
        // Each HasValue check writes the option only when one was stored. An options object
        // created by the constructor fallback therefore writes none of these.
        if (options.blll().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067680), options.blll().Value);
        if (options.blln().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067885), options.blln().Value);
        if (options.bllp().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067844), options.bllp().Value);
        if (options.bllr().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067867), options.bllr().Value);
        if (options.bllt().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067828), options.bllt().Value);
        if (options.bllv().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067786), options.bllv().Value);
        if (options.bllx().HasValue)
            writer.bnnf(StringTable.GetLabel(-535068014), options.bllx().Value);
        // Writes 1 when the table's DataPivotField sits among its row fields; otherwise nothing is
        // written for this label.
        if (pivotTable.RowFields.Contains(pivotTable.DataPivotField))
            writer.bnnf(StringTable.GetLabel(-535066361), 1);
        // The grand-total flags are written only when switched off (value 0). When they are on,
        // the label is omitted.
        if (!pivotTable.RowGrandTotals)
        {
            writer.bnnf(StringTable.GetLabel(-535068431), 0);
        }
        if (!pivotTable.ColumnGrandTotals)
        {
            writer.bnnf(StringTable.GetLabel(-535068442), 0);
        }
        if (!string.IsNullOrEmpty(pivotTable.ColumnHeaderCaption))
        {
            writer.bnnf(StringTable.GetLabel(-535068661), pivotTable.ColumnHeaderCaption);
        }
        if (!string.IsNullOrEmpty(pivotTable.RowHeaderCaption))
        {
            writer.bnnf(StringTable.GetLabel(-535068622), pivotTable.RowHeaderCaption);
        }
        if (!string.IsNullOrEmpty(pivotTable.ErrorCaption))
        {
            writer.bnnf(StringTable.GetLabel(-535068583), pivotTable.ErrorCaption);
        }
        // The captions above are written only when they are non-empty. A null and an empty caption
        // give the same result.
        if (pivotTable.cten())
        {
            writer.bnnf(StringTable.GetLabel(-535068596), true);
        }
        if (!string.IsNullOrEmpty(pivotTable.MissingCaption))
        {
            writer.bnnf(StringTable.GetLabel(-535068548), pivotTable.MissingCaption);
        }
        if (!string.IsNullOrEmpty(pivotTable.DataPivotField.Name))
        {
            writer.bnnf(StringTable.GetLabel(-535068575), pivotTable.DataPivotField.Name);
        }
        if (pivotTable.FieldListSortAscending)
        {
            writer.bnnf(StringTable.GetLabel(-535067757), 1);
        }
        if (!pivotTable.PageOverThenDown)
        {
            writer.bnnf(StringTable.GetLabel(-535067728), 0);
        }
        // When the options have no stored value for bllh, the fallback 8 is written, so this label
        // is always present. The same holds for bllf further down.
        writer.bnnf(StringTable.GetLabel(-535067653), options.bllh() ?? 8);
        if (options.bllj().HasValue)
            writer.bnnf(StringTable.GetLabel(-535068288), options.bllj().Value);
        if (options.bllz().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067984), options.bllz().Value);
        writer.bnnf(StringTable.GetLabel(-535069068), options.bllf() ?? 8);
        // ShowDrill is written unconditionally, unlike most flags here.
        writer.bnnf(StringTable.GetLabel(-535067737), pivotTable.ShowDrill);
        if (options.blmb().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067944), options.blmb().Value);
        if (options.blmd().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067958), options.blmd().Value);
        if (options.blmf().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067910), options.blmf().Value);
        if (options.blmh().HasValue)
            writer.bnnf(StringTable.GetLabel(-535067935), options.blmh().Value);
        if (options.blmj().HasValue)
            writer.bnnf(StringTable.GetLabel(-535068141), options.blmj().Value);
        if (options.blml().HasValue)
            writer.bnnf(StringTable.GetLabel(-535068097), options.blml().Value);
        // When either blmn or blmr has a value, each of the four options is written only if set;
        // blmp and blmt are considered only in this branch. When neither is set, the first two
        // labels are written as 0 and the other two are omitted. The same two labels are used per
        // field in WritePivotField's layout switch.
        if (options.blmn().HasValue || options.blmr().HasValue)
        {
            if (options.blmn().HasValue)
                writer.bnnf(StringTable.GetLabel(-535399784), options.blmn().Value);
            if (options.blmp().HasValue)
                writer.bnnf(StringTable.GetLabel(-535068070), options.blmp().Value);
            if (options.blmr().HasValue)
                writer.bnnf(StringTable.GetLabel(-535368696), options.blmr().Value);
            if (options.blmt().HasValue)
                writer.bnnf(StringTable.GetLabel(-535068084), options.blmt().Value);
        }
        else
        {
            writer.bnnf(StringTable.GetLabel(-535399784), 0);
            writer.bnnf(StringTable.GetLabel(-535068070), 0);
        }
        if (pivotTable.ClassicPivotTableLayout)
            writer.bnnf(StringTable.GetLabel(-535067689), 1);
        // The extension bag is read once here. Its entries are written at two points: three after
        // the data fields and three at the very end.
        PropertyBag extensions = options.blkx();
        WriteLocation(writer);
        WritePivotFields(writer);
        // Each section is written only when its collection is non-empty, so an empty table
        // produces just the attributes, the location, the pivot-field list and the extension
        // strings.
        if (pivotTable.RowFields.Count > 0)
        {
            WriteRowFields(writer);
        }
        // cteq() and ctes() hold the item sets for the row and column axes. They go through
        // WriteAxisItems under different labels, each right after its field list.
        if (pivotTable.cteq().Count > 0)
        {
            WriteAxisItems(writer, StringTable.GetLabel(-535068034), pivotTable.cteq());
        }
        if (pivotTable.ColumnFields.Count > 0)
        {
            WriteColumnFields(writer);
        }
        if (pivotTable.ctes().Count > 0)
        {
            WriteAxisItems(writer, StringTable.GetLabel(-535068051), pivotTable.ctes());
        }
        if (pivotTable.PageFields.Count > 0)
        {
            WritePageFields(writer);
        }
        if (pivotTable.DataFields.Count > 0)
        {
            WriteDataFields(writer);
        }
        // bnni receives the raw stored extension value for each key, so content read earlier can
        // be written back in place.
        writer.bnni(extensions[StringTable.GetLabel(-535066328)]);
        writer.bnni(extensions[StringTable.GetLabel(-535066330)]);
        writer.bnni(extensions[StringTable.GetLabel(-535066289)]);
        // Formats are written when ctfh() reports a non-zero count through byxd(), which
        // WriteFormats also uses as its count attribute.
        if (pivotTable.ctfh().byxd() > 0)
        {
            WriteFormats(writer);
        }
        // A style block is written when a built-in style is set or a named style is stored in the
        // options. WriteStyleInfo gives the built-in style priority.
        if (pivotTable.BuiltInStyle != 0 || !string.IsNullOrEmpty(options.blmv()))
        {
            WriteStyleInfo(writer);
        }
        if (pivotTable.Filter.PivotFilters.Count > 0)
        {
            WriteFilters(writer);
        }
        writer.bnni(extensions[StringTable.GetLabel(-535066254)]);
        writer.bnni(extensions[StringTable.GetLabel(-535066468)]);
        writer.bnni(extensions[StringTable.GetLabel(-535091187)]);
        writer.bnnb();
    }
    /// <summary>
    /// Writes the table's placement. The reference is the top-left cell's column name followed by
    /// its row name. When derw is set, a separator label and derw's column and row names are
    /// appended, forming a range.
    /// </summary>
    void WriteLocation(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535757619));
        int rowIndex = pivotTable.TopLeftCell.Row.Index;
        string reference = ExcelColumnCollection.ColumnIndexToName(pivotTable.TopLeftCell.Column.Index) + ExcelRowCollection.RowIndexToName(rowIndex);
        if (pivotTable.derw != null)
            reference += StringTable.GetLabel(-535622782) + ExcelColumnCollection.ColumnIndexToName(pivotTable.derw.Column.Index) + ExcelRowCollection.RowIndexToName(pivotTable.derw.Row.Index);
        writer.bnnf(StringTable.GetLabel(-535688132), reference);
        // The three nullable getters fall back to 1, 2 and 1 when unset. ctfd() and ctff() are
        // written as they are.
        writer.bnnf(StringTable.GetLabel(-535067337), pivotTable.ctfb() ?? 1);
        writer.bnnf(StringTable.GetLabel(-535067388), pivotTable.ctez() ?? 2);
        writer.bnnf(StringTable.GetLabel(-535067375), pivotTable.ctex() ?? 1);
        writer.bnnf(StringTable.GetLabel(-535067300), pivotTable.ctfd());
        writer.bnnf(StringTable.GetLabel(-535067313), pivotTable.ctff());
        writer.bnnb();
    }
    /// <summary>
    /// Writes the count of PivotFields followed by one entry per field in collection order. Other
    /// sections refer to fields by their position in this list, for example through IndexOf in
    /// WritePageField, WriteDataField and WriteFilter.
    /// </summary>
    void WritePivotFields(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067236));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.PivotFields.Count);
        for (int j = 0; j < pivotTable.PivotFields.Count; j++)
        {
            WritePivotField(writer, pivotTable.PivotFields[j]);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes one field: its name, its axis, whether it is used as a data field, its drag and
    /// layout flags, its number format, its sort, its items and its extensions. The list named
    /// items collects extra item-type labels to append after the real pivot items.
    /// </summary>
    void WritePivotField(XmlWriter2 writer, PivotField pivotField)
    {
        writer.bnna(StringTable.GetLabel(-535068514));
        writer.bnnf(StringTable.GetLabel(-535606557), pivotField.Name);
        // Only the Row, Column and Page axes write an axis attribute. Any other axis value writes
        // nothing here.
        switch (pivotField.ctbj())
        {
            case PivotFieldAxis.Row:
                {
                    writer.bnnf(StringTable.GetLabel(-535066490), StringTable.GetLabel(-535066447));
                }
                break;
            case PivotFieldAxis.Column:
                {
                    writer.bnnf(StringTable.GetLabel(-535066490), StringTable.GetLabel(-535066449));
                }
                break;
            case PivotFieldAxis.Page:
                {
                    writer.bnnf(StringTable.GetLabel(-535066490), StringTable.GetLabel(-535066403));
                }
                break;
        }
        // A field counts as a data field when any entry in DataFields has the same ctbd()
        // reference. The break keeps the flag from being written twice when a field appears in
        // several data fields.
        foreach (PivotField field in pivotTable.DataFields)
        {
            if (field.ctbd() == pivotField.ctbd())
            {
                writer.bnnf(StringTable.GetLabel(-535068511), 1);
                break;
            }
        }
        // Drag permissions are written only when they are false (0). Permitted drags are left out.
        if (!pivotField.DragToRow)
            writer.bnnf(StringTable.GetLabel(-535067278), 0);
        if (!pivotField.DragToColumn)
            writer.bnnf(StringTable.GetLabel(-535067294), 0);
        if (!pivotField.DragToPage)
            writer.bnnf(StringTable.GetLabel(-535067502), 0);
        if (!pivotField.DragToData)
            writer.bnnf(StringTable.GetLabel(-535067517), 0);
        if (!pivotField.DragToHide)
            writer.bnnf(StringTable.GetLabel(-535067468), 0);
        // The number format id is used directly when vyb() yields an int. Otherwise it is 164 plus
        // the value bsjd returns for the field's ctbg() in the package's registry; a return of 3,
        // for example, gives 167.
        if (pivotField.ctbi())
        {
            int num;
            if (pivotField.ctbg().vyb() is int formatId)
                num = formatId;
            else
                num = 164 + GetPackage().cuts().cijz().bsjd(pivotField.ctbg());
            writer.bnnf(StringTable.GetLabel(-535069391), num);
        }
        if (pivotField.EnableMultiplePageItems)
            writer.bnnf(StringTable.GetLabel(-535067486), 1);
        // Outline writes one label as 0, and Tabular writes that label plus a second one as 0. Any
        // other layout form writes neither, leaving both at their implied values.
        switch (pivotField.LayoutForm)
        {
            case PivotFieldLayoutForm.Outline:
                {
                    writer.bnnf(StringTable.GetLabel(-535399784), 0);
                }
                break;
            case PivotFieldLayoutForm.Tabular:
                {
                    writer.bnnf(StringTable.GetLabel(-535399784), 0);
                    writer.bnnf(StringTable.GetLabel(-535368696), 0);
                }
                break;
        }
        if (pivotField.AllDrilled)
        {
            writer.bnnf(StringTable.GetLabel(-535067451), 1);
        }
        if (!pivotField.ShowAll)
        {
            writer.bnnf(StringTable.GetLabel(-535067402), 0);
        }
        if (pivotField.InsertBlankRow)
        {
            writer.bnnf(StringTable.GetLabel(-535067420), 1);
        }
        if (pivotField.InsertPageBreak)
        {
            writer.bnnf(StringTable.GetLabel(-535067639), 1);
        }
        // Sort direction is written only when SortOptions exists; Descending picks between the two
        // labels.
        if (pivotField.SortOptions != null)
        {
            writer.bnnf(StringTable.GetLabel(-535067529), pivotField.SortOptions.Descending ? StringTable.GetLabel(-535089670) : StringTable.GetLabel(-535066420));
        }
        writer.bnnf(StringTable.GetLabel(-535067585), pivotField.ctar());
        writer.bnnf(StringTable.GetLabel(-535067568), pivotField.ctat());
        writer.bnnf(StringTable.GetLabel(-535067582), pivotField.ctav());
        // For fields on an axis, WriteSubtotals first fills items with subtotal item types and
        // then WriteItems writes the real items followed by those types. For fields on no axis,
        // items are written only when some data field uses this field as its BaseField. In that
        // case a single fixed item type is added, and the break stops after the first such data
        // field.
        List<string> items = new List<string>();
        switch (pivotField.ctbj())
        {
            case PivotFieldAxis.Row:
            case PivotFieldAxis.Column:
            case PivotFieldAxis.Page:
                WriteSubtotals(writer, pivotField, items);
                WriteItems(writer, pivotField, items);
                break;
            default:
                foreach (PivotField field in pivotTable.DataFields)
                {
                    if (field.BaseField == pivotField)
                    {
                        items.Add(StringTable.GetLabel(-535799459));
                        WriteItems(writer, pivotField, items);
                        break;
                    }
                }
                break;
        }
        // An auto-sort scope is written only when the sort is tied to a data field.
        if (pivotField.SortOptions != null && pivotField.SortOptions.DataField != null)
            WriteAutoSortScope(writer, pivotField.SortOptions);
        // Looks up this field's stored extension data from the options. TryGetValue leaves
        // extensionItems null when the bag has no entry under this label, and that null is passed
        // on.
        PropertyBag fieldData = options.blkz().blmy(pivotField).blnb();
        fieldData.dbkm().TryGetValue(StringTable.GetLabel(-535068514), out ItemCollection3 extensionItems);
        WriteFieldExtensions(writer, pivotField, extensionItems);
        writer.bnnb();
    }
    /// <summary>
    /// Passes the stored extension items to ChartDrawingHelper.baws together with an optional
    /// writer action. The action is null when neither RepeatItemLabels nor ctap() is true.
    /// Otherwise it writes a nested block whose inner element carries one true flag for each of
    /// those two settings that is on.
    /// </summary>
    private static void WriteFieldExtensions(XmlWriter2 writer, PivotField pivotField, ItemCollection3 extensionItems)
    {
        ChartDrawingHelper.baws(writer, extensionItems, !pivotField.RepeatItemLabels && !pivotField.ctap() ? null : new Action(() =>
        {
            writer.bnna(StringTable.GetLabel(-535771239));
            writer.bnnf(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535066193));
            writer.bnnh(StringTable.GetLabel(-535088402), StringTable.GetLabel(-535088616));
            writer.bnna(StringTable.GetLabel(-535066116));
            if (pivotField.ctap())
                writer.bnnf(StringTable.GetLabel(-535068492), true);
            if (pivotField.RepeatItemLabels)
                writer.bnnf(StringTable.GetLabel(-535068529), true);
            writer.bnnb();
            writer.bnnb();
        }), null);
    }
    /// <summary>
    /// Writes subtotal flags for a field and records the matching item-type labels in itemTypes, so
    /// the caller can append one item per subtotal. None writes a single 0 flag and adds no types.
    /// Automatic adds one type and writes no flag.
    /// </summary>
    static void WriteSubtotals(XmlWriter2 writer, PivotField pivotField, List<string> itemTypes)
    {
        if (pivotField.Subtotals == PivotFieldSubtotalTypes.None)
        {
            writer.bnnf(StringTable.GetLabel(-535066767), 0);
            return;
        }
        if (pivotField.Subtotals == PivotFieldSubtotalTypes.Automatic)
        {
            itemTypes.Add(StringTable.GetLabel(-535799459));
            return;
        }
        // Each flag is tested on its own, so combinations write several flags. For Sum|Count, the
        // Sum and Count flags are written as 1 and two item types are added in that order.
        // WriteItems would then count the pivot items plus 2.
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Sum) == PivotFieldSubtotalTypes.Sum)
        {
            writer.bnnf(StringTable.GetLabel(-535066742), 1);
            itemTypes.Add(StringTable.GetLabel(-535373688));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Count) == PivotFieldSubtotalTypes.Count)
        {
            writer.bnnf(StringTable.GetLabel(-535066692), 1);
            itemTypes.Add(StringTable.GetLabel(-535581122));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Average) == PivotFieldSubtotalTypes.Average)
        {
            writer.bnnf(StringTable.GetLabel(-535066720), 1);
            itemTypes.Add(StringTable.GetLabel(-535069936));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Max) == PivotFieldSubtotalTypes.Max)
        {
            writer.bnnf(StringTable.GetLabel(-535066670), 1);
            itemTypes.Add(StringTable.GetLabel(-535384795));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Min) == PivotFieldSubtotalTypes.Min)
        {
            writer.bnnf(StringTable.GetLabel(-535066684), 1);
            itemTypes.Add(StringTable.GetLabel(-535578389));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Product) == PivotFieldSubtotalTypes.Product)
        {
            writer.bnnf(StringTable.GetLabel(-535066634), 1);
            itemTypes.Add(StringTable.GetLabel(-535594885));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.CountNums) == PivotFieldSubtotalTypes.CountNums)
        {
            writer.bnnf(StringTable.GetLabel(-535066852), 1);
            itemTypes.Add(StringTable.GetLabel(-535069946));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.StdDev) == PivotFieldSubtotalTypes.StdDev)
        {
            writer.bnnf(StringTable.GetLabel(-535066879), 1);
            itemTypes.Add(StringTable.GetLabel(-535090078));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.StdDevp) == PivotFieldSubtotalTypes.StdDevp)
        {
            writer.bnnf(StringTable.GetLabel(-535066826), 1);
            itemTypes.Add(StringTable.GetLabel(-535069906));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Var) == PivotFieldSubtotalTypes.Var)
        {
            writer.bnnf(StringTable.GetLabel(-535066788), 1);
            itemTypes.Add(StringTable.GetLabel(-535365990));
        }
        if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Varp) == PivotFieldSubtotalTypes.Varp)
        {
            writer.bnnf(StringTable.GetLabel(-535066802), 1);
            itemTypes.Add(StringTable.GetLabel(-535069901));
        }
    }
    /// <summary>
    /// The count is the real pivot items plus the appended item types. With 3 items and one
    /// automatic subtotal it is 4. When both are zero nothing is written, not even an empty block.
    /// </summary>
    static void WriteItems(XmlWriter2 writer, PivotField pivotField, List<string> itemTypes)
    {
        int count = pivotField.PivotItems.Count + itemTypes.Count;
        if (count == 0)
            return;
        writer.bnna(StringTable.GetLabel(-535376824));
        writer.bnnf(StringTable.GetLabel(-535581122), count);
        for (int i = 0; i < pivotField.PivotItems.Count; i++)
        {
            WriteItem(writer, pivotField.PivotItems[i]);
        }
        foreach (string i in itemTypes)
        {
            WriteItem(writer, i);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes one real item. Hidden, ctcq() and ctcs() are emitted only in their non-default state,
    /// and Collapsed writes 0. The index value comes from book.cjtr()'s cjum() when cjtr() exists
    /// and its abvl() is positive; otherwise it comes from book.cjtx().
    /// </summary>
    static void WriteItem(XmlWriter2 writer, PivotItem pivotItem)
    {
        writer.bnna(StringTable.GetLabel(-535376828));
        if (pivotItem.Hidden)
            writer.bnnf(StringTable.GetLabel(-535599638), 1);
        if (pivotItem.Collapsed)
            writer.bnnf(StringTable.GetLabel(-535811520), 0);
        if (pivotItem.ctcq())
            writer.bnnf(StringTable.GetLabel(-535599862), 1);
        if (!pivotItem.ctcs())
            writer.bnnf(StringTable.GetLabel(-535599678), 0);
        WorksheetItem item = pivotItem.ctcu();
        Book book = item.GetOwner();
        writer.bnnf(StringTable.GetLabel(-535606028), book.cjtr() != null && book.cjtr().cjum().abvl() > 0 ? book.cjtr().cjum().abvu(item) : book.cjtx().abvu(item));
        writer.bnnb();
    }
    /// <summary>
    /// Writes a synthetic item that carries only an item-type label, as collected by WriteSubtotals
    /// or WritePivotField.
    /// </summary>
    static void WriteItem(XmlWriter2 writer, string itemType)
    {
        writer.bnna(StringTable.GetLabel(-535376828));
        writer.bnnf(StringTable.GetLabel(-535599838), itemType);
        writer.bnnb();
    }
    /// <summary>
    /// Writes the sort scope as three nested blocks: an outer block, a block with three 0 flags,
    /// and a list of references. The list count is the sort items plus one because the data-field
    /// reference is written first; two sort items give a count of 3.
    /// </summary>
    void WriteAutoSortScope(XmlWriter2 writer, PivotTableSortOptions sortOptions)
    {
        writer.bnna(StringTable.GetLabel(-535067546));
        writer.bnna(StringTable.GetLabel(-535068936));
        writer.bnnf(StringTable.GetLabel(-535066372), 0);
        writer.bnnf(StringTable.GetLabel(-535368696), 0);
        writer.bnnf(StringTable.GetLabel(-535068310), 0);
        writer.bnna(StringTable.GetLabel(-535068952));
        writer.bnnf(StringTable.GetLabel(-535581122), sortOptions.PivotItems.Count + 1);
        WriteDataFieldReference(writer, sortOptions.DataField);
        foreach (PivotItem p in sortOptions.PivotItems)
        {
            WriteItemReference(writer, p);
        }
        writer.bnnb();
        writer.bnnb();
        writer.bnnb();
    }
    /// <summary>
    /// The reference uses a fixed label for its field value and a count of 1. Its single inner
    /// value is dataField's position in DataFields.
    /// </summary>
    void WriteDataFieldReference(XmlWriter2 writer, PivotField dataField)
    {
        writer.bnna(StringTable.GetLabel(-535069159));
        writer.bnnf(StringTable.GetLabel(-535437824), StringTable.GetLabel(-535066178));
        writer.bnnf(StringTable.GetLabel(-535581122), 1);
        writer.bnnf(StringTable.GetLabel(-535066389), 0);
        writer.bnna(StringTable.GetLabel(-535606028));
        writer.bnnf(StringTable.GetLabel(-535599790), pivotTable.DataFields.IndexOf(dataField));
        writer.bnnb();
        writer.bnnb();
    }
    /// <summary>
    /// Refers to one item by its field's ctbd().cjub() value and by the item's position inside its
    /// own field's PivotItems.
    /// </summary>
    static void WriteItemReference(XmlWriter2 writer, PivotItem pivotItem)
    {
        writer.bnna(StringTable.GetLabel(-535069159));
        writer.bnnf(StringTable.GetLabel(-535437824), pivotItem.PivotField.ctbd().cjub());
        writer.bnnf(StringTable.GetLabel(-535581122), 1);
        writer.bnnf(StringTable.GetLabel(-535066389), 0);
        writer.bnna(StringTable.GetLabel(-535606028));
        writer.bnnf(StringTable.GetLabel(-535599790), pivotItem.PivotField.PivotItems.IndexOf(pivotItem));
        writer.bnnb();
        writer.bnnb();
    }
    /// <summary>
    /// Row fields and column fields share WriteFieldIndex, and each writes its own count first.
    /// </summary>
    void WriteRowFields(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067250));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.RowFields.Count);
        for (int i = 0; i < pivotTable.RowFields.Count; i++)
        {
            WriteFieldIndex(writer, pivotTable.RowFields[i]);
        }
        writer.bnnb();
    }
    void WriteColumnFields(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067202));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.ColumnFields.Count);
        for (int i = 0; i < pivotTable.ColumnFields.Count; i++)
        {
            WriteFieldIndex(writer, pivotTable.ColumnFields[i]);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes the field's ctbd().cjub() value, or -2 when the field has no ctbd(). WriteDataField
    /// uses the same -2 fallback.
    /// </summary>
    static void WriteFieldIndex(XmlWriter2 writer, PivotField pivotField)
    {
        writer.bnna(StringTable.GetLabel(-535437824));
        writer.bnnf(StringTable.GetLabel(-535606028), pivotField.ctbd() != null ? pivotField.ctbd().cjub() : -2);
        writer.bnnb();
    }
    void WritePageFields(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067218));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.PageFields.Count);
        for (int i = 0; i < pivotTable.PageFields.Count; i++)
        {
            WritePageField(writer, pivotTable.PageFields[i]);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes a page field by name and by position in the owning table's PivotFields. It also
    /// writes the selected item's position when CurrentPageItem is set, plus ctax() and a non-empty
    /// ctaz(). Stored extension data for the field is taken from a different options collection
    /// (bllb) than the one WritePivotField uses.
    /// </summary>
    void WritePageField(XmlWriter2 writer, PivotField pivotField)
    {
        writer.bnna(StringTable.GetLabel(-535066777));
        writer.bnnf(StringTable.GetLabel(-535606557), pivotField.Name);
        writer.bnnf(StringTable.GetLabel(-535085955), pivotField.PivotTable.PivotFields.IndexOf(pivotField));
        if (pivotField.CurrentPageItem != null)
            writer.bnnf(StringTable.GetLabel(-535376828), pivotField.PivotItems.IndexOf(pivotField.CurrentPageItem));
        writer.bnnf(StringTable.GetLabel(-535066985), pivotField.ctax());
        if (!string.IsNullOrEmpty(pivotField.ctaz()))
        {
            writer.bnnf(StringTable.GetLabel(-535373615), pivotField.ctaz());
        }
        PropertyBag fieldData = options.bllb().blmy(pivotField).blnb();
        writer.bnni(fieldData[StringTable.GetLabel(-535091187)]);
        writer.bnnb();
    }
    void WriteDataFields(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067169));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.DataFields.Count);
        for (int i = 0; i < pivotTable.DataFields.Count; i++)
        {
            WriteDataField(writer, pivotTable.DataFields[i]);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes one data field. The function is written only when non-zero. A non-zero ShowDataAs is
    /// written directly only when IsComputedDisplayFormat reports false; otherwise it goes into the
    /// extension block instead. The base field and base item are written as positions.
    /// </summary>
    void WriteDataField(XmlWriter2 writer, PivotField pivotField)
    {
        writer.bnna(StringTable.GetLabel(-535068511));
        writer.bnnf(StringTable.GetLabel(-535606557), pivotField.Name);
        writer.bnnf(StringTable.GetLabel(-535085955), pivotField.ctbd() != null ? pivotField.ctbd().cjub() : -2);
        if (pivotField.Function != 0)
            writer.bnnf(StringTable.GetLabel(-535066975), EnumMappings.FormatCalculationType(pivotField.Function));
        var showDataAs = pivotField.ShowDataAs;
        var showDataAsDefault = EnumMappings.IsComputedDisplayFormat(showDataAs);
        if (showDataAs != 0 && !showDataAsDefault)
        {
            writer.bnnf(StringTable.GetLabel(-535066928), EnumMappings.FormatDisplayFormat(showDataAs));
        }
        // Base field index 0 is written both when BaseField is null and when it is the first
        // field, so the two cases produce the same value.
        writer.bnnf(StringTable.GetLabel(-535067006), pivotField.BaseField != null ? pivotTable.PivotFields.IndexOf(pivotField.BaseField) : 0);
        // An explicit BaseItem is written as its position in BaseField's items. With no BaseItem,
        // Previous and Next map to two fixed constants and any other position writes 0.
        if (pivotField.BaseItem != null)
            writer.bnnf(StringTable.GetLabel(-535066958), pivotField.BaseField != null ? pivotField.BaseField.PivotItems.IndexOf(pivotField.BaseItem) : 0);
        else
        {
            switch (pivotField.BaseItemPosition)
            {
                case PivotItemPosition.Previous:
                    writer.bnnf(StringTable.GetLabel(-535066958), 1048828);
                    break;
                case PivotItemPosition.Next:
                    writer.bnnf(StringTable.GetLabel(-535066958), 1048829);
                    break;
                default:
                    writer.bnnf(StringTable.GetLabel(-535066958), 0);
                    break;
            }
        }
        // Uses the same format-id rule as WritePivotField, but writes 0 instead of skipping the
        // value when ctbi() is false.
        int v = pivotField.ctbi() ? pivotField.ctbg().vyb() is int formatId ? formatId : 164 + GetPackage().cuts().cijz().bsjd(pivotField.ctbg()) : 0;
        writer.bnnf(StringTable.GetLabel(-535069391), v);
        PivotCacheOptions.FieldOptionsBuilder fieldData = options.blld().blmy(pivotField);
        WriteDataFieldExtensions(writer, fieldData, showDataAs, showDataAsDefault);
        writer.bnnb();
    }
    /// <summary>
    /// Writes an extension block only when there is stored data (blnc()) or a computed display
    /// format. A computed format is written first, then each stored string is passed to bnni in
    /// order.
    /// </summary>
    private static void WriteDataFieldExtensions(XmlWriter2 writer, PivotCacheOptions.FieldOptionsBuilder fieldData, PivotFieldDisplayFormat displayFormat, bool isComputed)
    {
        if (fieldData.blnc() == null && !isComputed)
            return;
        writer.bnna(StringTable.GetLabel(-535091187));
        if (isComputed)
        {
            WriteDisplayFormatExtension(writer, displayFormat);
        }
        if (fieldData.blnc() != null)
        {
            foreach (string i in fieldData.blnc())
            {
                writer.bnni(i);
            }
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes the display format inside a nested block carrying fixed labels and a namespace-style
    /// pair, mirroring the structure the WriteFieldExtensions action uses.
    /// </summary>
    private static void WriteDisplayFormatExtension(XmlWriter2 writer, PivotFieldDisplayFormat displayFormat)
    {
        writer.bnna(StringTable.GetLabel(-535771239));
        writer.bnnf(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535066598));
        writer.bnnh(StringTable.GetLabel(-535088402), StringTable.GetLabel(-535088616));
        writer.bnna(StringTable.GetLabel(-535066569));
        writer.bnnf(StringTable.GetLabel(-535068463), EnumMappings.FormatDisplayFormat(displayFormat));
        writer.bnnb();
        writer.bnnb();
    }
    /// <summary>
    /// Writes the count reported by byxd() and then each ExportFlags entry from ctfh() in
    /// enumeration order.
    /// </summary>
    void WriteFormats(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067200));
        writer.bnnf(StringTable.GetLabel(-535581122), pivotTable.ctfh().byxd());
        foreach (ExportFlags conditionalFormatting in pivotTable.ctfh())
        {
            WriteFormat(writer, conditionalFormatting);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Ten of the values are passed with the same third label argument, and bnxo() is passed
    /// without one. The format's Output then writes its own content through dbkz before the block
    /// is closed.
    /// </summary>
    private static void WriteFormat(XmlWriter2 writer, ExportFlags format)
    {
        writer.bnna(StringTable.GetLabel(-535066943));
        writer.bnnf(StringTable.GetLabel(-535368696), format.bnye(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067486), format.bnyc(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067568), format.bnyi(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067116), format.bnyg(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067278), format.bnxy(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067294), format.bnxs(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067502), format.bnxw(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067517), format.bnxu(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535067468), format.bnxq(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535066890), format.bnya(), StringTable.GetLabel(-535599670));
        writer.bnnf(StringTable.GetLabel(-535372935), format.bnxo());
        format.Output.dbkz(writer);
        writer.bnnb();
    }
    /// <summary>
    /// The style name comes from PivotStyleNames when BuiltInStyle is non-zero, otherwise from the
    /// stored name. The five options are written as 1 or 0: StyleOptions of RowHeaders|BandedRows
    /// gives 1, 0, 1, 0, 0.
    /// </summary>
    void WriteStyleInfo(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535067145));
        var styleName = pivotTable.BuiltInStyle != 0 ? PivotStyleNames.GetStyleName(pivotTable.BuiltInStyle) : options.blmv();
        writer.bnnf(StringTable.GetLabel(-535606557), styleName);
        writer.bnnf(StringTable.GetLabel(-535067078), (pivotTable.StyleOptions & PivotTableStyleOptions.RowHeaders) == PivotTableStyleOptions.RowHeaders ? 1 : 0);
        writer.bnnf(StringTable.GetLabel(-535067089), (pivotTable.StyleOptions & PivotTableStyleOptions.ColumnHeaders) == PivotTableStyleOptions.ColumnHeaders ? 1 : 0);
        writer.bnnf(StringTable.GetLabel(-535067052), (pivotTable.StyleOptions & PivotTableStyleOptions.BandedRows) == PivotTableStyleOptions.BandedRows ? 1 : 0);
        writer.bnnf(StringTable.GetLabel(-535067015), (pivotTable.StyleOptions & PivotTableStyleOptions.BandedColumns) == PivotTableStyleOptions.BandedColumns ? 1 : 0);
        writer.bnnf(StringTable.GetLabel(-535067026), (pivotTable.StyleOptions & PivotTableStyleOptions.LastColumn) == PivotTableStyleOptions.LastColumn ? 1 : 0);
        writer.bnnb();
    }
    /// <summary>
    /// Filter ids are numbered from 1 because of the pre-increment, so three filters get ids 1, 2
    /// and 3.
    /// </summary>
    void WriteFilters(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535091032));
        PivotFilterCollection filters = this.pivotTable.Filter.PivotFilters;
        writer.bnnf(StringTable.GetLabel(-535581122), filters.Count);
        int filterId = 0;
        foreach (PivotFilter i in filters)
        {
            WriteFilter(writer, i, ++filterId);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes the field's position and the type label chosen by GetFilterType, then a fixed -1 and
    /// the filter id. The measure field's data-field position is written when one is set, followed
    /// by any values GetFilterType returned. The nested auto-filter content is written last by
    /// AutoFilterWriter2.
    /// </summary>
    void WriteFilter(XmlWriter2 writer, PivotFilter pivotFilter, int filterId)
    {
        writer.bnna(StringTable.GetLabel(-535794989));
        PivotField field = pivotFilter.Field;
        writer.bnnf(StringTable.GetLabel(-535085955), field.PivotTable.PivotFields.IndexOf(field));
        string filterType = GetFilterType(pivotFilter, out string value1, out string value2);
        writer.bnnf(StringTable.GetLabel(-535819296), filterType);
        writer.bnnf(StringTable.GetLabel(-535066533), -1);
        writer.bnnf(StringTable.GetLabel(-535811653), filterId);
        PivotField measureField = pivotFilter.MeasureField;
        if (measureField != null)
            writer.bnnf(StringTable.GetLabel(-535066221), field.PivotTable.DataFields.IndexOf(measureField));
        if (value1 != null)
            writer.bnnf(StringTable.GetLabel(-535066549), value1);
        if (value2 != null)
            writer.bnnf(StringTable.GetLabel(-535066498), value2);
        AutoFilterWriter2.WriteAutoFilter(writer, pivotFilter.ctby(), this.GetPackage().cuts());
        writer.bnnb();
    }
    /// <summary>
    /// Maps a filter to a type label and sets value1 and value2 where a value must be written. A
    /// filter with no MeasureField is a row filter. Top10 picks between two labels on Percent.
    /// Dynamic maps each period to its own label. Any other non-custom type, or an unmapped dynamic
    /// type, returns null.
    /// </summary>
    static string GetFilterType(PivotFilter pivotFilter, out string value1, out string value2)
    {
        value1 = null;
        value2 = null;
        bool isRowFilter = pivotFilter.MeasureField == null;
        FilterType filterType = pivotFilter.Filter.FilterType;
        if (filterType == FilterType.Top10)
        {
            Top10Filter top10Filter = (Top10Filter)pivotFilter.Filter;
            return top10Filter.Percent ? StringTable.GetLabel(-535601105) : StringTable.GetLabel(-535581122);
        }
        if (filterType != FilterType.Custom)
        {
            if (filterType == FilterType.Dynamic)
            {
                DynamicFilter dynamicFilter = (DynamicFilter)pivotFilter.Filter;
                switch (dynamicFilter.DynamicFilterType)
                {
                    case DynamicFilterType.LastWeek:
                        return StringTable.GetLabel(-535090534);
                    case DynamicFilterType.LastMonth:
                        return StringTable.GetLabel(-535090412);
                    case DynamicFilterType.LastQuarter:
                        return StringTable.GetLabel(-535090348);
                    case DynamicFilterType.LastYear:
                        return StringTable.GetLabel(-535090551);
                    case DynamicFilterType.ThisWeek:
                        return StringTable.GetLabel(-535090522);
                    case DynamicFilterType.ThisMonth:
                        return StringTable.GetLabel(-535090380);
                    case DynamicFilterType.ThisQuarter:
                        return StringTable.GetLabel(-535090328);
                    case DynamicFilterType.ThisYear:
                        return StringTable.GetLabel(-535090475);
                    case DynamicFilterType.NextWeek:
                        return StringTable.GetLabel(-535090504);
                    case DynamicFilterType.NextMonth:
                        return StringTable.GetLabel(-535090428);
                    case DynamicFilterType.NextQuarter:
                        return StringTable.GetLabel(-535090362);
                    case DynamicFilterType.NextYear:
                        return StringTable.GetLabel(-535090505);
                    case DynamicFilterType.Yesterday:
                        return StringTable.GetLabel(-535090396);
                    case DynamicFilterType.Today:
                        return StringTable.GetLabel(-535090586);
                    case DynamicFilterType.Tomorrow:
                        return StringTable.GetLabel(-535090492);
                    case DynamicFilterType.YearToDate:
                        return StringTable.GetLabel(-535089774);
                    case DynamicFilterType.Month1:
                        return StringTable.GetLabel(-535090445);
                    case DynamicFilterType.Month2:
                        return StringTable.GetLabel(-535090459);
                    case DynamicFilterType.Month3:
                        return StringTable.GetLabel(-535090665);
                    case DynamicFilterType.Month4:
                        return StringTable.GetLabel(-535090631);
                    case DynamicFilterType.Month5:
                        return StringTable.GetLabel(-535090645);
                    case DynamicFilterType.Month6:
                        return StringTable.GetLabel(-535090652);
                    case DynamicFilterType.Month7:
                        return StringTable.GetLabel(-535090595);
                    case DynamicFilterType.Month8:
                        return StringTable.GetLabel(-535090602);
                    case DynamicFilterType.Month9:
                        return StringTable.GetLabel(-535090609);
                    case DynamicFilterType.Month10:
                        return StringTable.GetLabel(-535090568);
                    case DynamicFilterType.Month11:
                        return StringTable.GetLabel(-535090574);
                    case DynamicFilterType.Month12:
                        return StringTable.GetLabel(-535090580);
                    case DynamicFilterType.Quarter1:
                        return StringTable.GetLabel(-535090452);
                    case DynamicFilterType.Quarter2:
                        return StringTable.GetLabel(-535090658);
                    case DynamicFilterType.Quarter3:
                        return StringTable.GetLabel(-535090688);
                    case DynamicFilterType.Quarter4:
                        return StringTable.GetLabel(-535090638);
                }
            }
            return null;
        }
        // Custom filters are split by the first operator. For row filters, string and DateTime
        // values get specific labels, while measure filters use a second label family and carry
        // the value as text.
        CustomFilter customFilter = (CustomFilter)pivotFilter.Filter;
        switch (customFilter.Operator)
        {
            case FilterOperator.Equal:
                if (isRowFilter)
                {
                    // For row filters, a DateTime value returns its label without setting value1.
                    // Other non-string types fall through to the generic ToString branch below.
                    switch (Convert.GetTypeCode(customFilter.Value))
                    {
                        case TypeCode.DateTime:
                            return StringTable.GetLabel(-535065607);
                        case TypeCode.String:
                            {
                                string s = (string)customFilter.Value;
                                bool b2 = StringHelper.cuzz(s, '*');
                                bool b3 = StringHelper.cuzx(s, '*');
                                // When both checks on s are true, the first and last characters
                                // are dropped: a 5-character string becomes its middle 3. The
                                // Length > 1 guard sends a 1-character string to the b2 branch,
                                // where Substring(1) returns an empty string instead of
                                // Substring(1, -1) throwing.
                                if (b2 && b3 && s.Length > 1)
                                {
                                    value1 = s.Substring(1, s.Length - 2);
                                    return StringTable.GetLabel(-535065710);
                                }
                                if (b2)
                                {
                                    value1 = s.Substring(1);
                                    return StringTable.GetLabel(-535065672);
                                }
                                if (b3)
                                {
                                    value1 = s.Substring(0, s.Length - 1);
                                    return StringTable.GetLabel(-535065682);
                                }
                                value1 = s;
                                return StringTable.GetLabel(-535065642);
                            }
                    }
                }
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535065642) : StringTable.GetLabel(-535066527);
            case FilterOperator.NotEqual:
                if (isRowFilter)
                {
                    switch (Convert.GetTypeCode(customFilter.Value))
                    {
                        case TypeCode.DateTime:
                            return StringTable.GetLabel(-535065744);
                        case TypeCode.String:
                            {
                                string s = (string)customFilter.Value;
                                bool b2 = StringHelper.cuzz(s, '*');
                                bool b3 = StringHelper.cuzx(s, '*');
                                if (b2 && b3 && s.Length > 1)
                                {
                                    value1 = s.Substring(1, s.Length - 2);
                                    return StringTable.GetLabel(-535065827);
                                }
                                if (b2)
                                {
                                    value1 = s.Substring(1);
                                    return StringTable.GetLabel(-535065850);
                                }
                                if (b3)
                                {
                                    value1 = s.Substring(0, s.Length - 1);
                                    return StringTable.GetLabel(-535065809);
                                }
                                value1 = s;
                                return StringTable.GetLabel(-535065782);
                            }
                    }
                }
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535065782) : StringTable.GetLabel(-535065623);
            case FilterOperator.LessThan:
                // An Or pair with a greater-than second operator returns a range-style label
                // without setting any value. Otherwise a DateTime value gets its own label and
                // other values are written as text.
                if (customFilter.And == false)
                {
                    if (customFilter.Operator2 == FilterOperator.GreaterThan || customFilter.Operator2 == FilterOperator.GreaterThanOrEqual)
                    {
                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                            return StringTable.GetLabel(-535065757);
                        return isRowFilter ? StringTable.GetLabel(-535065922) : StringTable.GetLabel(-535065976);
                    }
                }
                if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                    return StringTable.GetLabel(-535065946);
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535065858) : StringTable.GetLabel(-535065910);
            case FilterOperator.LessThanOrEqual:
                if (customFilter.And == false)
                {
                    if (customFilter.Operator2 == FilterOperator.GreaterThan || customFilter.Operator2 == FilterOperator.GreaterThanOrEqual)
                    {
                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                            return StringTable.GetLabel(-535065757);
                        return isRowFilter ? StringTable.GetLabel(-535065922) : StringTable.GetLabel(-535065976);
                    }
                }
                if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                    return StringTable.GetLabel(-535065884);
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535066070) : StringTable.GetLabel(-535066097);
            case FilterOperator.GreaterThan:
                // Here it is an And pair with a less-than second operator that returns the
                // range-style label, the opposite combination from the LessThan cases.
                if (customFilter.And == true)
                {
                    if (customFilter.Operator2 == FilterOperator.LessThan || customFilter.Operator2 == FilterOperator.LessThanOrEqual)
                    {
                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                            return StringTable.GetLabel(-535066025);
                        return isRowFilter ? StringTable.GetLabel(-535066004) : StringTable.GetLabel(-535065991);
                    }
                }
                if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                    return StringTable.GetLabel(-535065199);
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535065172) : StringTable.GetLabel(-535065211);
            case FilterOperator.GreaterThanOrEqual:
                if (customFilter.And == true)
                {
                    if (customFilter.Operator2 == FilterOperator.LessThan || customFilter.Operator2 == FilterOperator.LessThanOrEqual)
                    {
                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                            return StringTable.GetLabel(-535066025);
                        return isRowFilter ? StringTable.GetLabel(-535066004) : StringTable.GetLabel(-535065991);
                    }
                }
                if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                    return StringTable.GetLabel(-535065131);
                value1 = customFilter.Value.ToString();
                return isRowFilter ? StringTable.GetLabel(-535065314) : StringTable.GetLabel(-535065104);
        }
        return null;
    }
    /// <summary>
    /// Writes a list of item sets. Each set that has no bqps() value is compared with the one
    /// before it to count leading indices they share. Sets with a bqps() value get 0 and are
    /// written in full, but they still become previous for the next set.
    /// </summary>
    private static void WriteAxisItems(XmlWriter2 writer, string elementName, IList<ItemSet> itemSets)
    {
        writer.bnna(elementName);
        writer.bnnf(StringTable.GetLabel(-535581122), itemSets.Count);
        ItemSet previous = null;
        foreach (var j in itemSets)
        {
            int repeatedCount = !j.bqps().HasValue ? GetRepeatedCount(previous, j) : 0;
            WriteAxisItem(writer, j, repeatedCount);
            previous = j;
        }
        writer.bnnb();
    }
    /// <summary>
    /// Writes one set's optional bqpv() value, its optional data-function label, and the repeat
    /// count when it is positive. It then writes only the indices after the repeated prefix: with a
    /// count of 2 and indices [0, 1, 5], just 5 is written.
    /// </summary>
    private static void WriteAxisItem(XmlWriter2 writer, ItemSet itemSet, int repeatedCount)
    {
        writer.bnna(StringTable.GetLabel(-535599646));
        if (itemSet.bqpv().HasValue)
            writer.bnnf(StringTable.GetLabel(-535599646), itemSet.bqpv().Value);
        if (itemSet.bqps().HasValue)
            writer.bnnf(StringTable.GetLabel(-535599838), EnumMappings.FormatDataFunction(itemSet.bqps().Value));
        if (repeatedCount > 0)
            writer.bnnf(StringTable.GetLabel(-535606900), repeatedCount);
        foreach (var index in itemSet.bqpu().Skip(repeatedCount))
        {
            writer.bnne(StringTable.GetLabel(-535606028), StringTable.GetLabel(-535599790), index);
        }
        writer.bnnb();
    }
    /// <summary>
    /// Counts the leading positions where both index lists agree and stops at the first difference
    /// or the end of the shorter list. [0, 1, 2] against [0, 1, 5] gives 2, and a null previous
    /// gives 0.
    /// </summary>
    private static int GetRepeatedCount(ItemSet previous, ItemSet current)
    {
        if (previous == null)
            return 0;
        int i = 0;
        while (i < previous.bqpu().Count && i < current.bqpu().Count)
        {
            if (previous.bqpu()[i] != current.bqpu()[i])
                break;
            i++;
        }
        return i;
    }
}
