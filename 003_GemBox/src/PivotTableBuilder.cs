/*
 * Reads a pivot table definition element into a new PivotTable on the given worksheet. Create runs
 * the inherited Read, ApplyNode sends the node to ReadPivotTableDefinition, and Create then
 * returns whatever pivotTable holds. The definition's attributes set table properties directly,
 * while design flags, style names, per-field options and child elements that are not recognised go
 * into groupDesignOptions. LinkCacheOptions later attaches those options to the table. Child
 * elements are handled in document order, and sort definitions are applied only after every child
 * has been read.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PivotTableBuilder : DocumentProcessor
{
    /// <summary>
    /// Target sheet: the new table is added to its PivotTables collection, and it is passed on when
    /// pivot filters are read.
    /// </summary>
    readonly ExcelWorksheet worksheet;
    /// <summary>
    /// Stays null until a definition whose cache id matches a loaded cache has been read; Create
    /// returns this value, so a failed lookup yields null.
    /// </summary>
    PivotTable pivotTable;
    /// <summary>
    /// Collects everything the PivotTable object does not hold itself: design flags, a custom style
    /// name, per-page-field and per-data-field options, and child elements that are not recognised.
    /// GetOptions exposes it and LinkCacheOptions attaches it.
    /// </summary>
    readonly PivotCacheOptions groupDesignOptions = new PivotCacheOptions();
    /// <summary>
    /// Maps a field to XML text that ApplyFieldEntries parses for sort definitions once the whole
    /// definition has been read.
    /// </summary>
    readonly IDictionary<PivotField, string> fieldShowDataAs = new Dictionary<PivotField, string>();

    /// <summary>
    /// Private, so instances are built only through Create.
    /// </summary>
    PivotTableBuilder(string uri, PackageLoadContext context, ExcelWorksheet worksheet) : base(uri, context)
    {
        this.worksheet = worksheet;
    }

    /// <summary>
    /// Returns the built table, or null when the definition's cache id is absent (read as -1) or
    /// matches no pivot cache in the load context.
    /// </summary>
    public static PivotTable Create(string uri, PackageLoadContext context, ExcelWorksheet worksheet)
    {
        var reader = new PivotTableBuilder(uri, context, worksheet);
        reader.Read();
        return reader.pivotTable;
    }

    /// <summary>
    /// True once ReadPivotTableDefinition has found the cache and created the table.
    /// </summary>
    protected override bool HasPivotTable => this.pivotTable != null;
    protected override UniqueItemSet GetOptions => this.groupDesignOptions;

    protected override void ApplyNode(XElementHandle node)
    {
        this.ReadPivotTableDefinition(node);
    }

    /// <summary>
    /// When no table was created, the options gathered so far are not attached anywhere.
    /// </summary>
    protected override void LinkCacheOptions()
    {
        if (this.pivotTable != null)
        {
            this.pivotTable.loadOptions = this.groupDesignOptions;
        }
    }

    void ReadPivotTableDefinition(XElementHandle node)
    {
        // A missing attribute gives -1, and so does a lookup that fails; in both cases pivotTable
        // is reset to null and the rest of the element is never read.
        int cacheId = node.GetInt32Attribute(StringTable.GetLabel(-535068477), -1);
        PivotCache pivotCache;
        if (!this.GetLoadContext().GetPivotCaches().TryGetValue(cacheId, out pivotCache))
        {
            this.pivotTable = null;
            return;
        }

        var refersTo = node[StringTable.GetLabel(-535606557)];
        // The table is added to the worksheet's collection as soon as it exists, before any other
        // property is set; refersTo is passed as read, even if the attribute is absent.
        this.pivotTable = new PivotTable(this.worksheet.PivotTables, pivotCache, refersTo);
        this.worksheet.PivotTables.AddInternal(this.pivotTable);

        // Grand totals default to true when their attributes are absent. The other plain booleans
        // below also carry their own defaults: false, true, true, false in order.
        this.pivotTable.RowGrandTotals = node.GetBooleanAttribute(StringTable.GetLabel(-535068431), true);
        this.pivotTable.ColumnGrandTotals = node.GetBooleanAttribute(StringTable.GetLabel(-535068442), true);

        var colHeaderCaption = node[StringTable.GetLabel(-535068661)];
        // Each caption is assigned only when it is non-empty, so an empty or missing attribute
        // leaves the table's own default in place.
        if (!String.IsNullOrEmpty(colHeaderCaption)) this.pivotTable.ColumnHeaderCaption = colHeaderCaption;

        var rowHeaderCaption = node[StringTable.GetLabel(-535068622)];
        if (!String.IsNullOrEmpty(rowHeaderCaption)) this.pivotTable.RowHeaderCaption = rowHeaderCaption;

        var errorCaption = node[StringTable.GetLabel(-535068583)];
        if (!String.IsNullOrEmpty(errorCaption)) this.pivotTable.ErrorCaption = errorCaption;

        // Called in every case, with false when the attribute is absent.
        this.pivotTable.SetShowError(node.GetBooleanAttribute(StringTable.GetLabel(-535068596), false));

        var missingCaption = node[StringTable.GetLabel(-535068548)];
        if (!String.IsNullOrEmpty(missingCaption)) this.pivotTable.MissingCaption = missingCaption;

        var dataCaption = node[StringTable.GetLabel(-535068575)];
        if (!String.IsNullOrEmpty(dataCaption))
        {
            // The data caption renames DataPivotField, the field that ReadAxisField adds for axis
            // index -2.
            this.pivotTable.DataPivotField.Name = dataCaption;
        }

        this.pivotTable.FieldListSortAscending = node.GetBooleanAttribute(StringTable.GetLabel(-535067757), false);
        this.pivotTable.PageOverThenDown = node.GetBooleanAttribute(StringTable.GetLabel(-535067728), true);
        this.pivotTable.ShowDrill = node.GetBooleanAttribute(StringTable.GetLabel(-535067737), true);
        this.pivotTable.ClassicPivotTableLayout = node.GetBooleanAttribute(StringTable.GetLabel(-535067689), false);

        // Design options.
        if (node.TryGetAttribute(StringTable.GetLabel(-535069068), out int grbitFmt))
        {
            // Each design option below is stored only when its attribute is present, so absent
            // attributes leave the option unset instead of writing a default.
            groupDesignOptions.SetPivotStyleOptions(grbitFmt);
        }

        if (node.TryGetAttribute(StringTable.GetLabel(-535067653), out int itblAutoFmt))
        {
            groupDesignOptions.SetPivotExtensibleStyle(itblAutoFmt);
        }

        if (node.TryGetAttribute(StringTable.GetLabel(-535068288), out int itbl))
        {
            groupDesignOptions.SetNamedSheetView(itbl);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067680), out int mdb))
        {
            groupDesignOptions.SetPivotActiveDrilldownLevel(mdb);
        }

        if (node.TryGetAttribute(StringTable.GetLabel(-535067885), out bool fShowAllCaptions))
        {
            groupDesignOptions.SetFieldCaptionsDisplayed(fShowAllCaptions);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067844), out bool fHasItems))
        {
            groupDesignOptions.SetCaptionsHaveItems(fHasItems);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067867), out bool fHasRowItems))
        {
            groupDesignOptions.SetCaptionsHaveRowItems(fHasRowItems);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067828), out bool fHasColItems))
        {
            groupDesignOptions.SetCaptionsHaveColItems(fHasColItems);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067786), out bool fSubtotalHiddenPageItems))
        {
            groupDesignOptions.SetSubtotalHiddenPageItems(fSubtotalHiddenPageItems);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535068014), out bool fMultipleFieldFilters))
        {
            groupDesignOptions.SetAllowMultipleCriteriaFilter(fMultipleFieldFilters);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067984), out bool fImmediateItemsOnDrop))
        {
            groupDesignOptions.SetImmediateItemFieldsRefresh(fImmediateItemsOnDrop);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067944), out bool fAutoFormat))
        {
            groupDesignOptions.SetPivotAutoFormat(fAutoFormat);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067958), out bool fGridInClassic))
        {
            groupDesignOptions.SetShowGridElements(fGridInClassic);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067910), out bool f12CreatedInExcel12))
        {
            groupDesignOptions.SetRecordLayoutAnalysis(f12CreatedInExcel12);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535067935), out bool fPreserveFormatting))
        {
            groupDesignOptions.SetPreserveFormatting(fPreserveFormatting);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535068141), out bool fHasRwHeaderCaption))
        {
            groupDesignOptions.SetHasRowHeaderCaption(fHasRwHeaderCaption);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535068097), out bool fHasColHeaderCaption))
        {
            groupDesignOptions.SetHasColumnHeaderCaption(fHasColHeaderCaption);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535399784), out bool fDisplayImmediateItems2))
        {
            groupDesignOptions.SetShowDataOnColumns(fDisplayImmediateItems2);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535068070), out bool fPrtWithEOSLayout))
        {
            groupDesignOptions.SetLayoutForPrinting(fPrtWithEOSLayout);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535368696), out bool fASXHeaderPrint))
        {
            groupDesignOptions.SetShowDrillingIndicators(fASXHeaderPrint);
        }
        if (node.TryGetAttribute(StringTable.GetLabel(-535068084), out bool fFieldPrintTitles))
        {
            groupDesignOptions.SetPrintDrillingIndicators(fFieldPrintTitles);
        }

        // Children that match none of the names below are kept under their local name, with their
        // mapped text, so they are not lost.
        var unknownElements = groupDesignOptions.UnknownElements;
        // Children are dispatched in document order, so any step that indexes PivotFields or
        // DataFields sees only what earlier children have already added.
        foreach (var child in node.TakeNodes())
        {
            string name = child.GetLocalName();
            if (name == StringTable.GetLabel(-535757619))
            {
                this.ReadLocation(child);
            }
            else if (name == StringTable.GetLabel(-535067236))
            {
                this.ReadPivotFields(child);
            }
            else if (name == StringTable.GetLabel(-535067250))
            {
                this.ReadRowFields(child);
            }
            else if (name == StringTable.GetLabel(-535068034))
            {
                // Row and column items fill the table's item lists through ReadItems, which builds
                // each entry from a prefix of the entry before it.
                ReadItems(this.pivotTable.GetRowItems(), child);
            }
            else if (name == StringTable.GetLabel(-535067202))
            {
                this.ReadColumnFields(child);
            }
            else if (name == StringTable.GetLabel(-535068051))
            {
                ReadItems(this.pivotTable.GetColumnItems(), child);
            }
            else if (name == StringTable.GetLabel(-535067218))
            {
                this.ReadPageFields(child);
            }
            else if (name == StringTable.GetLabel(-535067169))
            {
                this.ReadDataFields(child);
            }
            else if (name == StringTable.GetLabel(-535067200))
            {
                this.ReadHierarchies(child);
            }
            else if (name == StringTable.GetLabel(-535067145))
            {
                this.ReadPivotStyleInfo(child);
            }
            else if (name == StringTable.GetLabel(-535091032))
            {
                this.ReadPivotTableFilters(child);
            }
            else
            {
                unknownElements[name] = this.MapValue(child.TakeText());
            }
        }

        // Runs after the loop so that sort definitions can refer to data fields and pivot items
        // that have already been read.
        this.ApplyFieldEntries();
    }

    void ReadPivotFields(XElementHandle node)
    {
        // The index counts matching children only, so other elements do not shift positions:
        // children [match, other, match] get indices 0 and 1.
        int index = 0;
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535068514))
            {
                this.ReadPivotField(child, index++);
            }
        }
    }

    /// <summary>
    /// Selects the matching children through SelectNodes. As a side effect it turns on
    /// RepeatItemLabels or caption display on labelField whenever a child sets the flag; the flags
    /// are never turned back off.
    /// </summary>
    static ItemCollection3 ReadRepeatLabels(PivotField labelField, XElementHandle node)
    {
        return ChartDrawingHelper.SelectNodes(node, child =>
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535068514))
            {
                if (child.GetBooleanAttribute(StringTable.GetLabel(-535068529), false))
                {
                    labelField.RepeatItemLabels = true;
                }
                if (child.GetBooleanAttribute(StringTable.GetLabel(-535068492), false))
                {
                    labelField.SetCaptionDisplayed(true);
                }
                return true;
            }
            return false;
        });
    }

    static void ReadSubtotals(XElementHandle node, PivotField pivotField)
    {
        // Explicit subtotal flags are OR-ed together and take precedence. For example, the first
        // two flags true gives Sum | Count. With no flag set, a default-true attribute chooses
        // Automatic, and only an explicit false there gives None.
        PivotFieldSubtotalTypes subtotals = PivotFieldSubtotalTypes.None;
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066742), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Sum;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066692), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Count;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066720), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Average;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066670), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Max;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066684), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Min;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066634), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Product;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066852), false))
        {
            subtotals |= PivotFieldSubtotalTypes.CountNums;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066879), false))
        {
            subtotals |= PivotFieldSubtotalTypes.StdDev;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066826), false))
        {
            subtotals |= PivotFieldSubtotalTypes.StdDevp;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066788), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Var;
        }
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066802), false))
        {
            subtotals |= PivotFieldSubtotalTypes.Varp;
        }

        if (subtotals != PivotFieldSubtotalTypes.None)
        {
            pivotField.Subtotals = subtotals;
            return;
        }

        if (node.GetBooleanAttribute(StringTable.GetLabel(-535066767), true))
        {
            pivotField.Subtotals = PivotFieldSubtotalTypes.Automatic;
            return;
        }

        pivotField.Subtotals = PivotFieldSubtotalTypes.None;
    }

    static void ReadPivotItems(XElementHandle node, PivotField pivotField, Book source)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535376828))
            {
                ReadPivotItem(child, pivotField, source);
            }
        }
    }

    static void ReadPivotItem(XElementHandle node, PivotField pivotField, Book source)
    {
        // An item with a non-empty value for this attribute is skipped and never added, so
        // positions in PivotItems count only the items that were kept.
        if (!String.IsNullOrEmpty(node[StringTable.GetLabel(-535599838)]))
        {
            return;
        }

        // The index is resolved against the group items when the source has a field group with at
        // least one item, otherwise against the shared items. Collapsed is the inverse of a
        // default-true attribute, so an absent attribute means expanded.
        int index = node.GetInt32Attribute(StringTable.GetLabel(-535606028), -1);
        var item = new PivotItem(pivotField, source.GetFieldGroup() != null && source.GetFieldGroup().GetGroupItems().GetCount() > 0 ? source.GetFieldGroup().GetGroupItems()[index] : source.GetSharedItems()[index])
        {
            Hidden = node.GetBooleanAttribute(StringTable.GetLabel(-535599638), false),
            Collapsed = !node.GetBooleanAttribute(StringTable.GetLabel(-535811520), true)
        };
        item.SetFItemsInAxisAreasRepeat(node.GetBooleanAttribute(StringTable.GetLabel(-535599862), false));
        item.SetIsDataVolatile(node.GetBooleanAttribute(StringTable.GetLabel(-535599678), true));

        pivotField.PivotItems.AddInternal(item);
    }

    void ReadRowFields(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535437824))
            {
                this.ReadAxisField(child, this.pivotTable.RowFields);
            }
        }
    }

    void ReadColumnFields(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535437824))
            {
                this.ReadAxisField(child, this.pivotTable.ColumnFields);
            }
        }
    }

    /// <summary>
    /// -2 stands for DataPivotField, and a non-negative value indexes PivotFields. Any other
    /// negative value, including the -1 used when the attribute is missing, adds nothing.
    /// </summary>
    void ReadAxisField(XElementHandle node, PivotAreaFieldCollection fields)
    {
        int fieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535606028), -1);
        if (fieldIndex == -2)
        {
            fields.AddInternal(this.pivotTable.DataPivotField);
        }

        if (fieldIndex >= 0)
        {
            fields.AddInternal(this.pivotTable.PivotFields[fieldIndex]);
        }
    }

    void ReadPageFields(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535066777))
            {
                this.ReadPivotPageField(child);
            }
        }
    }

    void ReadPivotPageField(XElementHandle node)
    {
        PivotField pivotField = null;
        // The page field is skipped when its field index is missing. Otherwise it is added to
        // PageFields before its name, current item and hierarchy are applied.
        int fieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535085955), -1);
        if (fieldIndex >= 0)
        {
            pivotField = this.pivotTable.PivotFields[fieldIndex];
        }
        if (pivotField == null)
        {
            return;
        }
        this.pivotTable.PageFields.AddInternal(pivotField);

        var name = node[StringTable.GetLabel(-535606557)];
        if (!String.IsNullOrEmpty(name))
        {
            pivotField.NameWithoutSubtotal = name;
        }

        int itemIndex = node.GetInt32Attribute(StringTable.GetLabel(-535376828), -1);
        if (itemIndex >= 0)
        {
            // itemIndex refers to the field's PivotItems list, which holds only the items
            // ReadPivotItem kept.
            pivotField.CurrentPageItem = pivotField.PivotItems[itemIndex];
        }

        pivotField.SetHierarchy(node.GetInt32Attribute(StringTable.GetLabel(-535066985), -1));
        // Receives the raw attribute value, even when that value is null or empty.
        pivotField.SetCapNameWithoutSubtotal(node[StringTable.GetLabel(-535373615)]);

        // Sub records.
        var knownElements = this.groupDesignOptions.GetPageFieldOptions().GetOrAdd(pivotField).UnknownElements;
        // Every child element is stored by local name in this field's page options. GetOrAdd means
        // repeated page entries for the same field share one options entry.
        foreach (var child in node.TakeNodes())
        {
            knownElements[child.GetLocalName()] = this.MapValue(child.TakeText());
        }
    }

    void ReadDataFields(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535068511))
            {
                this.ReadPivotDataField(child);
            }
        }
    }

    void ReadPivotDataField(XElementHandle node)
    {
        PivotField pivotField = null;
        int srcPivotFieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535085955), -1);
        if (srcPivotFieldIndex >= 0)
        {
            // Builds a new field from the cache's source field with the data area type; this is a
            // separate object from the PivotFields entry with the same source. A missing index
            // skips the data field entirely.
            pivotField = new PivotField(this.pivotTable, this.pivotTable.PivotCache.GetSourceFields()[srcPivotFieldIndex], PivotAreaType.DataAreaField);
        }
        if (pivotField == null)
        {
            return;
        }
        this.pivotTable.DataFields.AddInternal(pivotField);

        var srcBaseFieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535067006), -1);
        // The base field index is bounds-checked against PivotFields, so an out-of-range value
        // just leaves BaseField unset.
        if (srcBaseFieldIndex >= 0 && srcBaseFieldIndex < this.pivotTable.PivotFields.Count)
        {
            pivotField.BaseField = this.pivotTable.PivotFields[srcBaseFieldIndex];
        }

        // Setting BaseItem is supported only when BaseField is set.
        if (pivotField.BaseField != null)
        {
            if (node.TryGetAttribute(StringTable.GetLabel(-535066958), out int baseItem))
            {
                // 1048828 maps to Previous and 1048829 to Next. Any other value is used as an
                // index into the base field's items and is ignored when not below the count: with
                // 5 items, 3 selects item 3 and 7 sets nothing.
                switch (baseItem)
                {
                    case 1048828:
                        pivotField.BaseItemPosition = PivotItemPosition.Previous;
                        break;
                    case 1048829:
                        pivotField.BaseItemPosition = PivotItemPosition.Next;
                        break;
                    default:
                        if (baseItem < pivotField.BaseField.PivotItems.Count)
                        {
                            pivotField.BaseItem = pivotField.BaseField.PivotItems[baseItem];
                        }
                        break;
                }
            }
        }

        var function = node[StringTable.GetLabel(-535066975)];
        if (!String.IsNullOrEmpty(function))
        {
            // Function and ShowDataAs are parsed only when non-empty. ShowDataAs can be replaced
            // later by the extension children read below.
            pivotField.Function = EnumMappings.ParseSubtotalFunction(function);
        }

        var showDataAs = node[StringTable.GetLabel(-535066928)];
        if (!String.IsNullOrEmpty(showDataAs))
        {
            pivotField.ShowDataAs = EnumMappings.ParseDisplayFormat(showDataAs);
        }

        var name = node[StringTable.GetLabel(-535606557)];
        if (!String.IsNullOrEmpty(name))
        {
            pivotField.NameWithoutSubtotal = name;
        }

        var numberFormat = node.GetInt32Attribute(StringTable.GetLabel(-535069391), -1);
        if (numberFormat >= 0)
        {
            // The number format id is resolved through the parent load context.
            pivotField.SetNumberFormat(this.GetLoadContext().GetParentContext().GetNumberFormat(numberFormat));
        }

        // The field's options entry is fetched once. Extension children are parsed, and every
        // other child is stored by local name.
        var fieldOptions = this.groupDesignOptions.GetDataFieldOptions().GetOrAdd(pivotField);
        var knownElements = fieldOptions.UnknownElements;
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535091187))
            {
                ReadDataFieldExtensions(child, pivotField, fieldOptions);
            }
            else
            {
                knownElements[child.GetLocalName()] = this.MapValue(child.TakeText());
            }
        }
    }

    /// <summary>
    /// Collects each child's text. A child with the matching name whose XML sets ShowDataAs is
    /// consumed, and every other child is kept, including a matching one that set nothing. Only the
    /// texts are kept, not the names, and they are stored only when at least one remains.
    /// </summary>
    static void ReadDataFieldExtensions(XElementHandle node, PivotField pivotField, PivotCacheOptions.FieldOptionsBuilder fieldOptions)
    {
        var attributeNameValues = new List<string>();
        foreach (var child in node.TakeNodes())
        {
            string name = child.GetLocalName();
            string value = child.TakeText();
            if (name != StringTable.GetLabel(-535771239) || !ReadShowDataAs(value, pivotField))
            {
                attributeNameValues.Add(value);
            }
        }

        if (attributeNameValues.Count > 0)
        {
            fieldOptions.SetCurrentAttributeNameValues(attributeNameValues);
        }
    }

    /// <summary>
    /// Parses value as XML and scans the root's data field children for the matching attribute.
    /// Each match overwrites ShowDataAs, so the last one wins, and the method returns true if any
    /// match was found.
    /// </summary>
    static bool ReadShowDataAs(string value, PivotField targetField)
    {
        bool applied = false;
        XElementHandle.Load(value, root =>
        {
            foreach (var child in root.TakeNodes())
            {
                if (child.GetLocalName() == StringTable.GetLabel(-535068511))
                {
                    foreach (var attribute in child.Attributes2())
                    {
                        if (attribute.Key == StringTable.GetLabel(-535068463))
                        {
                            targetField.ShowDataAs = EnumMappings.ParseDisplayFormat(attribute.Value);
                            applied = true;
                        }
                    }
                }
            }
        });
        return applied;
    }

    void ReadHierarchies(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535066943))
            {
                this.ReadHierarchy(child, this.pivotTable.GetHierarchies());
            }
        }
    }

    /// <summary>
    /// Indexes beyond the cache's fields are ignored, and so is the case where neither the
    /// hierarchy nor the cache field has a caption. Otherwise every data field whose source index
    /// equals one of the cache field's values is renamed, preferring the hierarchy caption.
    /// </summary>
    void ApplyCacheFieldCaption(ExportFlags hierarchy, int index)
    {
        if (index >= this.pivotTable.PivotCache.GetCacheFields().GetCount())
        {
            return;
        }

        PivotCacheField cacheField = this.pivotTable.PivotCache.GetCacheFields()[index];
        if (hierarchy.GetCaption() == null && cacheField.GetCaption() == null)
        {
            return;
        }

        foreach (var value in cacheField.Values)
        {
            PivotField dataField = this.pivotTable.DataFields.FirstOrDefault(p => p.GetSourceField()?.GetIndex() == value.GetValue());
            if (dataField != null)
            {
                dataField.NameWithoutSubtotal = hierarchy.GetCaption() ?? cacheField.GetCaption();
            }
        }
    }

    void ReadPivotStyleInfo(XElementHandle node)
    {
        string builtinStyleName = node[StringTable.GetLabel(-535606557)];
        // Only a recognised built-in name that is not the default enum value sets BuiltInStyle.
        // Any other name, including an absent one, is stored as a custom style name.
        if (PivotStyleNames.TryGetStyle(builtinStyleName, out BuiltInPivotStyleName builtInStyle) && builtInStyle != default(BuiltInPivotStyleName))
        {
            this.pivotTable.BuiltInStyle = builtInStyle;
        }
        else
        {
            this.groupDesignOptions.SetCustomStyleName(builtinStyleName);
        }

        // The flags start empty and each defaults to false, so StyleOptions is fully replaced,
        // becoming None when no attribute is set.
        PivotTableStyleOptions styleOptions = PivotTableStyleOptions.None;
        if (node.GetBooleanAttribute(StringTable.GetLabel(-535067078), false))
        {
            styleOptions |= PivotTableStyleOptions.RowHeaders;
        }

        if (node.GetBooleanAttribute(StringTable.GetLabel(-535067089), false))
        {
            styleOptions |= PivotTableStyleOptions.ColumnHeaders;
        }

        if (node.GetBooleanAttribute(StringTable.GetLabel(-535067052), false))
        {
            styleOptions |= PivotTableStyleOptions.BandedRows;
        }

        if (node.GetBooleanAttribute(StringTable.GetLabel(-535067015), false))
        {
            styleOptions |= PivotTableStyleOptions.BandedColumns;
        }

        if (node.GetBooleanAttribute(StringTable.GetLabel(-535067026), false))
        {
            styleOptions |= PivotTableStyleOptions.LastColumn;
        }

        this.pivotTable.StyleOptions = styleOptions;
    }

    void ReadPivotTableFilters(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535794989))
            {
                this.ReadPivotTableFilter(child);
            }
        }
    }

    void ReadPivotTableFilter(XElementHandle node)
    {
        // A missing field index skips the filter. Otherwise the filter is attached to its field
        // before the measure and the auto filter are read.
        int srcFieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535085955), -1);
        if (srcFieldIndex < 0)
            return;

        var field = this.pivotTable.PivotFields[srcFieldIndex];

        PivotFilter pivotFilter = new PivotFilter(field);
        field.AddFilterInternal(pivotFilter);

        int srcDataFieldIndex = node.GetInt32Attribute(StringTable.GetLabel(-535066221), -1);
        if (srcDataFieldIndex >= 0)
        {
            // The measure indexes the DataFields list that ReadDataFields fills, so it depends on
            // the data fields having been read earlier.
            pivotFilter.MeasureField = this.pivotTable.DataFields[srcDataFieldIndex];
        }

        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535090025))
            {
                // The auto filter is read against this worksheet and the parent load context.
                pivotFilter.SetAutoFilter(FilterExporter.ReadAutoFilter(child, this.worksheet, true, this.GetLoadContext().GetParentContext(), null));
            }
        }
    }

    /// <summary>
    /// Each stored XML string is loaded and its sort definitions are applied to the field it is
    /// keyed by.
    /// </summary>
    void ApplyFieldEntries()
    {
        foreach (var fieldEntry in this.fieldShowDataAs)
        {
            XElementHandle.Load(fieldEntry.Value, root => this.ReadAutoSorts(root, fieldEntry.Key));
        }
    }

    /// <summary>
    /// Sorts sit two levels down: matching children of the root, then matching children of those.
    /// </summary>
    void ReadAutoSorts(XElementHandle node, PivotField pivotField)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535068936))
            {
                foreach (var sortNode in child.TakeNodes())
                {
                    if (sortNode.GetLocalName() == StringTable.GetLabel(-535068952))
                    {
                        this.ReadPivotSort(sortNode, pivotField);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Children whose attribute equals either of two labels give the sort base field, and all
    /// others give page items. When several base children appear, the last one wins, even if it
    /// returns null.
    /// </summary>
    void ReadPivotSort(XElementHandle node, PivotField pivotField)
    {
        PivotField sortBaseField = null;
        var pageItems = new List<PivotItem>();
        foreach (var child in node.TakeNodes())
        {
            if (child[StringTable.GetLabel(-535437824)] == StringTable.GetLabel(-535066235) || child[StringTable.GetLabel(-535437824)] == StringTable.GetLabel(-535066178))
            {
                sortBaseField = this.ReadSortBaseField(child);
            }
            else
            {
                PivotItem item = this.ReadPivotPageItem(child);
                if (item != null)
                {
                    pageItems.Add(item);
                }
            }
        }

        if (sortBaseField == null)
        {
            // With no base field the field's sort is cleared and any page items collected are
            // discarded.
            pivotField.ClearSort();
            return;
        }

        // Keeps the field's current descending setting, or false when it has no SortOptions.
        pivotField.Sort(pivotField.SortOptions?.Descending ?? false, sortBaseField, pageItems.ToArray());
    }

    /// <summary>
    /// Returns the data field indexed by the first matching child, or null when there is no such
    /// child.
    /// </summary>
    PivotField ReadSortBaseField(XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535606028))
            {
                return this.pivotTable.DataFields[child.GetInt32Attribute(StringTable.GetLabel(-535599790))];
            }
        }

        return null;
    }

    PivotItem ReadPivotPageItem(XElementHandle node)
    {
        // First throws InvalidOperationException when no pivot field has a source index equal to
        // the attribute; the attribute is read again for each candidate field.
        PivotField pivotField = this.pivotTable.PivotFields.First(
            p => p.GetSourceField().GetIndex() == node.GetInt32Attribute(StringTable.GetLabel(-535437824)));

        foreach (var child in node.TakeNodes())
        {
            if (child.GetLocalName() == StringTable.GetLabel(-535606028))
            {
                // Returns the item indexed by the first matching child, or null when the node has
                // no matching child.
                return pivotField.PivotItems[child.GetInt32Attribute(StringTable.GetLabel(-535599790))];
            }
        }
        return null;
    }

    /// <summary>
    /// Each child becomes an ItemSet. It first copies a leading run of the previous entry's
    /// members, with the length taken from an attribute that defaults to 0, and then appends its
    /// own member indices. For example, previous [2,5,1], a length of 2 and one member 4 give
    /// [2,5,4]; the first entry copies nothing.
    /// </summary>
    static void ReadItems(IList<ItemSet> list, XElementHandle node)
    {
        foreach (var child in node.TakeNodes())
        {
            var itemSet = new ItemSet();
            if (list.Count > 0)
            {
                foreach (int member in list[list.Count - 1].GetMembers().Take(child.GetInt32Attribute(StringTable.GetLabel(-535606900), 0)))
                {
                    itemSet.GetMembers().Add(member);
                }
            }

            // The type and the data field index are set whenever their attributes exist, even when
            // the value is empty.
            if (child[StringTable.GetLabel(-535599838)] != null)
            {
                itemSet.SetItemType(EnumMappings.ParseDataFunction(child[StringTable.GetLabel(-535599838)]));
            }

            if (child[StringTable.GetLabel(-535599646)] != null)
            {
                itemSet.SetDataFieldIndex(child.GetInt32Attribute(StringTable.GetLabel(-535599646)));
            }

            foreach (var memberNode in child.TakeNodes())
            {
                itemSet.GetMembers().Add(memberNode.GetInt32Attribute(StringTable.GetLabel(-535599790), 0));
            }

            list.Add(itemSet);
        }
    }
}
