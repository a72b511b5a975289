/// <summary>
/// Reads pivot cache record elements and adds the values they hold to the cache's record scope.
/// Process builds a loader for one path and starts it through adcp. Only child elements whose name
/// matches the expected record label are handled. Within a record, each child element is one value,
/// matched to a cache field by its position and turned into a cache item according to its
/// one-letter element name.
/// </summary>
internal sealed class PivotCacheFieldLoader : DocumentProcessor {
    private readonly GemBox.Spreadsheet.PivotTables.PivotCache pivotCache;

    private PivotCacheFieldLoader(
        string path, 
        PackageLoadContext context, 
        GemBox.Spreadsheet.PivotTables.PivotCache pivotCache) : base(path, context) {
        this.pivotCache = pivotCache;
    }

    public static void Process(
        string path, 
        PackageLoadContext context, 
        GemBox.Spreadsheet.PivotTables.PivotCache pivotCache) {
        new PivotCacheFieldLoader(path, context, pivotCache).adcp();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override bool ShouldProcess() => true;

    [System.Runtime.CompilerServices.SpecialName]
    protected override UniqueItemSet CreateReader() => null;

    protected override void ReadEntries(XElementHandle element) {
        ProcessRecords(element);
    }

    protected override void OnCompleted() { }

    private void ProcessRecords(XElementHandle element) {
        NodeEnumerator recordElements = element.TakeNodes().blqj();
        try {
            while (recordElements.MoveNext()) {
                XElementHandle recordElement = recordElements.Current;
                if (recordElement.GetLocalName() == StringTable.GetLabel(-535606900))
                    ProcessRecord(recordElement);
            }
        } finally {
            recordElements.Dispose();
        }
    }

    private void ProcessRecord(XElementHandle element) {
        Book cacheField;
        WorksheetItem cacheRecord;
        int metadataTypeIndex;
        string elementName;
        WorksheetItem cacheValue;
        ChartContext list = this.pivotCache.csyn().qgb();
        // metadataTypeIndex counts value elements, so the nth child of a record maps to the nth
        // cache field.
        metadataTypeIndex = 0;
        NodeEnumerator valueElements = element.TakeNodes().blqj();
        try {
            while (valueElements.MoveNext()) {
                XElementHandle localCacheValueElem = valueElements.Current;
                cacheField = this.pivotCache.csyl()[metadataTypeIndex];
                elementName = localCacheValueElem.GetLocalName();
                // The names follow the pivot cache record format: m missing, b boolean, d date, n
                // number, s string, e error, and x an index into the field's items. Any other name
                // throws NotSupportedException.
                switch (elementName) {
                case "m":
                    cacheValue = PivotCacheReader.CreateMissingValue(cacheField);
                    break;
                case "b":
                    cacheValue = PivotCacheReader.CreateBooleanValue(localCacheValueElem, cacheField);
                    break;
                case "d":
                    cacheValue = PivotCacheReader.CreateDateValue(localCacheValueElem, cacheField);
                    break;
                case "n":
                    cacheValue = PivotCacheReader.CreateNumberValue(localCacheValueElem, cacheField);
                    break;
                case "s":
                    cacheValue = PivotCacheReader.CreateTextValue(localCacheValueElem, cacheField);
                    break;
                case "e":
                    cacheValue = PivotCacheReader.CreateErrorValue(localCacheValueElem, cacheField);
                    break;
                case "x":
                    cacheValue = ResolveItem(localCacheValueElem, cacheField);
                    break;
                default:
                    throw new System.NotSupportedException();
                }
                // A null item, which ResolveItem returns for an out-of-range index, is not added,
                // but it still advances the field position.
                cacheRecord = cacheValue;
                if (cacheRecord != null)
                    list.GetScope().abvn(cacheRecord);
                metadataTypeIndex++;
            }
        } finally {
            valueElements.Dispose();
        }
    }

    /// <summary>
    /// The attribute value is cast to uint. Anything above 2147483647 after the cast yields null;
    /// other values index the field's item list directly.
    /// </summary>
    internal static WorksheetItem ResolveItem(XElementHandle element, Book cacheField) {
        uint index;
        if ((index = (uint)element.davw(StringTable.GetLabel(-535599790))) > 2147483647)
            return null;
        return cacheField.cjtx()[(int)index];
    }
}
