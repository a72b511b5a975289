/*
 * Loads one pivot cache definition part into a PivotCache that is registered on the workbook.
 * Create builds the reader, runs adcp and returns pivotCache. ReadEntries hands the root element
 * to ReadCacheDefinition, which copies root attributes into a CacheDefinitionBuilder and sends
 * each child element to the reader for the source, the fields, the entries or the hierarchies.
 * Children that no reader handles are kept as text in the builder's property bags, at root, field
 * and group level. OnCompleted attaches the builder to the cache, and group field cross-references
 * are resolved only after every field has been read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

/// <summary>
/// Represents an Excel <a href="http://msdn.microsoft.com/en-us/library/dd921233(v=office.12)">PivotCacheDefinition part</a>.
/// </summary>
internal sealed partial class PivotCacheReader : DocumentProcessor
{
    #region Constructors

    private readonly ExcelFile excelFile;
    private PivotCache pivotCache;
    /// <summary>
    /// Collects settings and the text of unhandled children while parsing; OnCompleted then assigns
    /// it to the cache.
    /// </summary>
    private readonly CacheDefinitionBuilder cacheDefinition = new CacheDefinitionBuilder();
    /// <summary>
    /// Maps each group field to its two raw field indexes, with -1 meaning absent, until
    /// ReadCacheFields can resolve them against the complete field list.
    /// </summary>
    private readonly Dictionary<CacheGroupField, Tuple<int, int>> groupFieldIndexes = new Dictionary<CacheGroupField, Tuple<int, int>>();

    private PivotCacheReader(string partName, PackageLoadContext context, ExcelFile excelFile)
        : base(partName, context)
    {
        this.excelFile = excelFile;
    }

    /// <summary>
    /// Reads the part from the specified <paramref name="partName"/>, <paramref name="context"/>
    /// and <paramref name="excelFile"/>.
    /// </summary>
    /// <param name="partName">Part name, a.k.a. its URI.</param>
    /// <param name="context">Load context of the part.</param>
    /// <param name="excelFile">Excel workbook from which this part originates.</param>
    /// <returns>Pivot cache read from the part.</returns>
    public static PivotCache Create(string partName, PackageLoadContext context,
                                    ExcelFile excelFile)
    {
        var part = new PivotCacheReader(partName, context, excelFile);
        part.adcp();
        // This is null when the part had no source element, because only that branch creates the
        // cache.
        return part.pivotCache;
    }

    #endregion

    #region OpenXmlPart members

    protected override bool ShouldProcess()
    {
        // Reports true only after a source element has created pivotCache.
        return pivotCache != null;
    }

    protected override UniqueItemSet CreateReader()
    {
        return cacheDefinition;
    }

    protected override void ReadEntries(XElementHandle section)
    {
        ReadCacheDefinition(section);
    }

    protected override void OnCompleted()
    {
        // Without a cache there is nothing to attach the builder to, so the collected data is
        // dropped.
        if (pivotCache != null)
            pivotCache.csyg = cacheDefinition;
    }

    #endregion

    private void ReadCacheDefinition(XElementHandle section)
    {
        var refreshRootName = section[StringTable.GetLabel(-535811653)];
        // A missing refresh-on-load attribute counts as false.
        bool refreshOnLoad = section.davu(StringTable.GetLabel(-535070186), false);
        bool saveData;

        // Each optional attribute below reaches the builder only when TryGetAttribute succeeds, so
        // an absent one leaves the builder's own setting unchanged.
        if (section.TryGetAttribute<bool>(StringTable.GetLabel(-535070150), out saveData))
            cacheDefinition.asdr(saveData);

        int recordCount;

        if (section.TryGetAttribute<int>(StringTable.GetLabel(-535070167), out recordCount))
            cacheDefinition.asdt(recordCount);

        bool enableRefresh;

        if (section.TryGetAttribute<bool>(StringTable.GetLabel(-535799431), out enableRefresh))
            cacheDefinition.asdv(enableRefresh);

        cacheDefinition.asdx(section[StringTable.GetLabel(-535070127)]);

        double refreshedDate;

        if (section.TryGetAttribute<double>(StringTable.GetLabel(-535070141), out refreshedDate))
            cacheDefinition.asdz(refreshedDate);

        bool missingItemsLimit;

        if (section.TryGetAttribute<bool>(StringTable.GetLabel(-535070089), out missingItemsLimit))
            cacheDefinition.aseb(missingItemsLimit);

        bool backgroundQuery;

        if (section.TryGetAttribute<bool>(StringTable.GetLabel(-535069288), out backgroundQuery))
            cacheDefinition.ased(backgroundQuery);

        bool supportsSubquery;

        if (section.TryGetAttribute<bool>(StringTable.GetLabel(-535069298), out supportsSubquery))
            cacheDefinition.asef(supportsSubquery);

        // Root-level children that have no dedicated reader are stored here under their local
        // name.
        var sourceSection = cacheDefinition.asdm();

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                var childSectionName = childSection.GetLocalName();

                // The source element must come before the field, entry and hierarchy elements,
                // because their readers use pivotCache, which is created only here.
                if (childSectionName == StringTable.GetLabel(-535069271))
                {
                    var source = ReadCacheSource(childSection);
                    PivotCacheCollection pivotCaches = excelFile.PivotCaches;
                    pivotCache = new PivotCache(excelFile.PivotCaches, source);
                    // The new cache is also handed to the workbook's cache collection through
                    // cszc.
                    pivotCaches.cszc(pivotCache);
                }
                else if (childSectionName == StringTable.GetLabel(-535069221))
                {
                    ReadCacheFields(childSection);
                }
                else if (childSectionName == StringTable.GetLabel(-535069235))
                {
                    ReadEntryList(childSection);
                }
                else if (childSectionName == StringTable.GetLabel(-535069196))
                {
                    ReadCacheHierarchies(childSection);
                }
                else
                {
                    // Any other child is kept as text through adcr, keyed by its local name.
                    sourceSection[childSection.GetLocalName()] = adcr(childSection.TakeText());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // When the root names a related part, that part's name is looked up through adcm() and
        // bsyi(), and PivotCacheFieldLoader processes it into the cache. A missing entry or a
        // missing name ends the method early.
        if (!string.IsNullOrEmpty(refreshRootName))
        {
            ArchiveEntry sheetPartBase = adcm()[refreshRootName];

            if (sheetPartBase == null)
                return;

            string partName = sheetPartBase.bsyi()?.__ndb7735dc849f43f847aca5f1();

            if (partName == null)
                return;

            PivotCacheFieldLoader.Process(partName, adck(), pivotCache);
        }

        // RefreshOnLoad is applied last, after any loader has run.
        if (pivotCache != null)
            pivotCache.RefreshOnLoad = refreshOnLoad;
    }

    private PivotCacheSource ReadCacheSource(XElementHandle section)
    {
        PivotCacheSourceType type = EnumMappings.ahfx(section[StringTable.GetLabel(-535819296)]);

        // Any type other than Worksheet is kept as a CacheSourceRange built from the element's
        // text.
        if (type != PivotCacheSourceType.Worksheet)
            return new CacheSourceRange(type, section.TakeText());

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var worksheetSection = enumerator.Current;
                // Only the first matching child is used; with none, the method returns null and
                // the cache is created with a null source.
                if (worksheetSection.GetLocalName() == StringTable.GetLabel(-535069414))
                    return ReadWorksheetSource(worksheetSection);
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        return null;
    }

    private WorksheetSource ReadWorksheetSource(XElementHandle section)
    {
        var rangeName = section[StringTable.GetLabel(-535606557)];
        FormulaReference worksheetSource;

        // A named range, when present, takes precedence over a sheet and range pair.
        if (rangeName != null)
        {
            worksheetSource = FormulaReference.Create(excelFile, rangeName, null, null, null, false, false);
        }
        else
        {
            var worksheetName = section[StringTable.GetLabel(-535717681)];
            var range = section[StringTable.GetLabel(-535688132)];

            // Worked example: a sheet name found in the workbook makes the range resolve against
            // that sheet. An unknown sheet name is instead joined with a separator label and the
            // range into one reference text, which is resolved against the workbook.
            worksheetSource = excelFile.Worksheets.Contains(worksheetName) ?
                FormulaReference.Create(excelFile, range, excelFile.Worksheets[worksheetName], null, null, false, false) :
                FormulaReference.Create(excelFile, worksheetName + StringTable.GetLabel(-535622726) + range, null, null, null, false, false);
        }

        return new WorksheetSource(worksheetSource);
    }

    private void ReadCacheFields(XElementHandle section)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535069440))
                {
                    ReadCacheField(childSection);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }

        // Group indexes are resolved only here, after every field has been added, so a group may
        // refer to a field that appears later in the list.
        foreach (KeyValuePair<CacheGroupField, Tuple<int, int>> groupField in groupFieldIndexes)
        {
            var fieldIndex1 = groupField.Value.Item1;
            // Worked example: the indexes (2, -1) set the first reference to field 2 of the list
            // reached through cjul().cjtv().csyl() and leave the second reference unset.
            if (fieldIndex1 >= 0)
                groupField.Key.cjui(groupField.Key.cjul().cjtv().csyl()[fieldIndex1]);

            var fieldIndex2 = groupField.Value.Item2;
            if (fieldIndex2 >= 0)
                groupField.Key.cjuk(groupField.Key.cjul().cjtv().csyl()[fieldIndex2]);
        }
    }

    private void ReadCacheField(XElementHandle section)
    {
        // Fields are appended in document order, so a field's position in the list equals the
        // index that other elements use to refer to it.
        var pivotCacheField = new Book(pivotCache, section[StringTable.GetLabel(-535606557)]);
        pivotCache.csyl().awgf(pivotCacheField);

        var caption = section[StringTable.GetLabel(-535372935)];
        // The caption and the second name are set only when non-empty, so an empty attribute keeps
        // whatever the Book already holds.
        if (!string.IsNullOrEmpty(caption))
            pivotCacheField.cjtz(caption);

        var propertyName = section[StringTable.GetLabel(-535719143)];
        if (!string.IsNullOrEmpty(propertyName))
            pivotCacheField.cjtk(propertyName);

        int numberFormatId = section.davv(StringTable.GetLabel(-535069391), 0);
        // A missing number format attribute counts as 0 and is resolved to a format through the
        // parent load context.
        pivotCacheField.cjtm(adck().GetParentContext().cujp(numberFormatId));
        pivotCacheField.cjto(section.davv(StringTable.GetLabel(-535069408), 0));
        pivotCacheField.cjtq(section.davv(StringTable.GetLabel(-535069360), 0));

        // This is the per-field builder data; its aseu() bag keeps the field's unrecognised
        // children.
        CacheDefinitionBuilder.dwr fieldData = cacheDefinition.asdo().aseh(pivotCacheField);
        PropertyBag sourceSection = fieldData.aseu();

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                var childSectionName = childSection.GetLocalName();

                if (childSectionName == StringTable.GetLabel(-535069364))
                {
                    // Shared items are read with both the field and its builder data.
                    ReadSharedItems(childSection, pivotCacheField, fieldData);
                }
                else if (childSectionName == StringTable.GetLabel(-535069314))
                {
                    ReadFieldGroup(childSection, pivotCacheField);
                }
                else
                {
                    sourceSection[childSection.GetLocalName()] = adcr(childSection.TakeText());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private void ReadEntryList(XElementHandle section)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535069329))
                {
                    // Each entry is read into the collection that pivotCache.csym() returns, so
                    // the source element must already have been read.
                    ReadEntry(childSection, pivotCache.csym());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private static void ReadFieldEntries(XElementHandle section, PivotCacheField field)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535068731))
                {
                    // Each matching child is read into the field's degf member.
                    ReadFieldEntry(childSection, field.degf);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private void ReadFieldGroup(XElementHandle section, Book pivotCacheField)
    {
        // The group's unrecognised children go into the asew() bag of the same per-field builder
        // entry that ReadCacheField uses.
        PropertyBag sourceSection = cacheDefinition.asdo().aseh(pivotCacheField).asew();
        // The group is attached before its items are read, because ReadGroupItems reaches it
        // through cjtr().
        pivotCacheField.cjts(new CacheGroupField(pivotCacheField));

        int fieldIndex1 = section.davv(StringTable.GetLabel(-535373025), -1);
        int fieldIndex2 = section.davv(StringTable.GetLabel(-535069016), -1);
        // Both indexes default to -1 and are only recorded here; Dictionary.Add throws if the same
        // group key is added twice.
        groupFieldIndexes.Add(pivotCacheField.cjtr(), new Tuple<int, int>(fieldIndex1, fieldIndex2));

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535069022))
                {
                    ReadGroupItems(childSection, pivotCacheField);
                }
                else
                {
                    sourceSection[childSection.GetLocalName()] = adcr(childSection.TakeText());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private static void ReadGroupItems(XElementHandle itemsSection, Book pivotCacheField)
    {
        // Each group item is passed to cjtr().cjum().abvn as soon as it is read.
        ReadItems(itemsSection, pivotCacheField, new Action<WorksheetItem>(pivotCacheField.cjtr().cjum().abvn));
    }

    private static void ReadItems(XElementHandle itemsSection, Book pivotCacheField,
                                  Action<WorksheetItem> itemAddCallback)
    {
        NodeEnumerator enumerator = itemsSection.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                var childSectionName = childSection.GetLocalName();
                WorksheetItem sharedItem;

                // Each child's local name selects the value kind: missing, boolean, date, number,
                // text or error. Any other name throws NotSupportedException and stops the
                // reading.
                if (childSectionName == StringTable.GetLabel(-535599862))
                    sharedItem = CreateMissingValue(pivotCacheField);
                else if (childSectionName == StringTable.GetLabel(-535599654))
                    sharedItem = CreateBooleanValue(childSection, pivotCacheField);
                else if (childSectionName == StringTable.GetLabel(-535599670))
                    sharedItem = CreateDateValue(childSection, pivotCacheField);
                else if (childSectionName == StringTable.GetLabel(-535599870))
                    sharedItem = CreateNumberValue(childSection, pivotCacheField);
                else if (childSectionName == StringTable.GetLabel(-535622568))
                    sharedItem = CreateTextValue(childSection, pivotCacheField);
                else if (childSectionName == StringTable.GetLabel(-535599678))
                    sharedItem = CreateErrorValue(childSection, pivotCacheField);
                else
                    throw new NotSupportedException();

                // The tag attribute is set before the item reaches the callback, so the callback
                // already sees it.
                sharedItem.SetTag(childSection[StringTable.GetLabel(-535599662)]);
                itemAddCallback(sharedItem);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    internal static WorksheetItem CreateMissingValue(Book pivotCacheField)
    {
        // A missing item holds CalcValue.GetEmpty() rather than null.
        return new WorksheetItem(pivotCacheField, CalcValue.GetEmpty());
    }

    internal static WorksheetItem CreateBooleanValue(XElementHandle childSection, Book pivotCacheField)
    {
        return new WorksheetItem(pivotCacheField, BooleanNode.adsi(childSection.davu(StringTable.GetLabel(-535599790))));
    }

    internal static WorksheetItem CreateDateValue(XElementHandle childSection, Book pivotCacheField)
    {
        // Dates are parsed with the invariant culture, so the same text is read the same way on
        // every machine; unparseable text throws FormatException.
        return new WorksheetItem(pivotCacheField, DateTimeValue.FromDateTime(DateTime.Parse(childSection[StringTable.GetLabel(-535599790)], CultureInfo.InvariantCulture)));
    }

    internal static WorksheetItem CreateNumberValue(XElementHandle childSection, Book pivotCacheField)
    {
        return new WorksheetItem(pivotCacheField, NumericValue.Create(childSection.davx(StringTable.GetLabel(-535599790))));
    }

    internal static WorksheetItem CreateTextValue(XElementHandle childSection, Book pivotCacheField)
    {
        return new WorksheetItem(pivotCacheField, CharacterToken.Create(childSection[StringTable.GetLabel(-535599790)]));
    }

    internal static WorksheetItem CreateErrorValue(XElementHandle childSection, Book pivotCacheField)
    {
        return new WorksheetItem(pivotCacheField, ErrorValue3.awyb(childSection[StringTable.GetLabel(-535599790)]));
    }

    private void ReadCacheHierarchies(XElementHandle section)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535068973))
                {
                    ReadCacheHierarchy(childSection);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private void ReadCacheHierarchy(XElementHandle section)
    {
        // The hierarchy's name becomes the title of one field item, which is chosen by indexes
        // found several elements deeper.
        string uniqueName = section[StringTable.GetLabel(-535719143)];
        // Both indexes stay -1 unless ReadRangeSet finds the elements it looks for.
        int fieldIndex = -1;
        int fieldItemIndex = -1;

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535068936))
                {
                    // This runs for every matching child. Each pass overwrites the indexes, but
                    // keeps an earlier pass's values wherever the new pass finds nothing.
                    ReadFieldsUsage(childSection, ref fieldIndex, ref fieldItemIndex);
                    // Worked example: a fieldIndex of 1 and a fieldItemIndex of 3 give the title
                    // to item 3 of field 1.
                    pivotCache.csyl()[fieldIndex].cjtx()[fieldItemIndex].SetTitle(uniqueName);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Descends into the first matching child only; the indexes travel by ref, so the innermost
    /// reader writes them straight back to ReadCacheHierarchy.
    /// </summary>
    private static void ReadFieldsUsage(XElementHandle section, ref int fieldIndex, ref int fieldItemIndex)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535068952))
                {
                    ReadFieldUsage(childSection, ref fieldIndex, ref fieldItemIndex);
                    return;
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Same pattern one level deeper: the first matching child goes to ReadRangeSet, and the rest
    /// are ignored.
    /// </summary>
    private static void ReadFieldUsage(XElementHandle section, ref int fieldIndex, ref int fieldItemIndex)
    {
        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535069159))
                {
                    ReadRangeSet(childSection, ref fieldIndex, ref fieldItemIndex);
                    return;
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    private static void ReadRangeSet(XElementHandle section, ref int fieldIndex, ref int fieldItemIndex)
    {
        // The field index is read before looking for the item child, so it gets set even when no
        // item child follows.
        fieldIndex = section.davv(StringTable.GetLabel(-535437824));

        NodeEnumerator enumerator = section.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                var childSection = enumerator.Current;
                if (childSection.GetLocalName() == StringTable.GetLabel(-535606028))
                {
                    // Only the first matching child counts.
                    fieldItemIndex = childSection.davv(StringTable.GetLabel(-535599790));
                    return;
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }
}
