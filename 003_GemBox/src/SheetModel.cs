/*
 * Mutable holder for sheet-level data that callers fill in and read back. The constructor creates
 * an empty options bag. Indices, the cell index map and print options stay null until their
 * setters are called. Names, labels and two key/value pair lists are append-only. Their getters
 * return read-only wrappers or IEnumerable views of the live lists, so later additions show
 * through. The style options dictionary is returned directly for callers to change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GemBox.Spreadsheet;

internal sealed class SheetModel : WorkbookContext
{
    /// <summary>
    /// Set only by the private setter, so it is non-null from construction on and never replaced.
    /// </summary>
    private PropertyBag options;
    private ReadOnlyCollection<int> indices;
    private Dictionary<ExcelCell, int> cellIndex;
    private ReferenceShifter printOptions;

    /// <summary>
    /// Duplicates are kept; AddName2 appends without checking.
    /// </summary>
    private readonly List<string> names = new List<string>();

    private readonly List<string> labels = new List<string>();
    private readonly List<KeyValuePair<string, string>> firstPairs = new List<KeyValuePair<string, string>>();
    private readonly List<KeyValuePair<string, string>> secondPairs = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// Readonly field, but GetStyleOptions hands out this same dictionary, so callers edit its
    /// contents in place.
    /// </summary>
    private readonly Dictionary<CellText, PropertyBag> styleOptions =
        new Dictionary<CellText, PropertyBag>();

    public SheetModel()
    {
        this.SetOptions2(new PropertyBag());
    }

    public PropertyBag GetOptions2()
    {
        return this.options;
    }

    private void SetOptions2(PropertyBag value)
    {
        this.options = value;
    }

    public ReadOnlyCollection<int> GetIndices()
    {
        return this.indices;
    }

    public void SetIndices(ReadOnlyCollection<int> value)
    {
        this.indices = value;
    }

    public Dictionary<CellText, PropertyBag> GetStyleOptions()
    {
        return this.styleOptions;
    }

    public Dictionary<ExcelCell, int> GetCellIndex()
    {
        return this.cellIndex;
    }

    public void SetCellIndex(Dictionary<ExcelCell, int> value)
    {
        this.cellIndex = value;
    }

    /// <summary>
    /// Enumerating this while AddFirstPair runs throws InvalidOperationException, because it is the
    /// live list.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> FirstPairs
    {
        get { return this.firstPairs; }
    }

    public IEnumerable<KeyValuePair<string, string>> SecondPairs
    {
        get { return this.secondPairs; }
    }

    public void AddFirstPair(string key, string value)
    {
        this.firstPairs.Add(new KeyValuePair<string, string>(key, value));
    }

    public void AddSecondPair(string key, string value)
    {
        this.secondPairs.Add(new KeyValuePair<string, string>(key, value));
    }

    /// <summary>
    /// AsReadOnly wraps rather than copies, so the result reflects names added later.
    /// </summary>
    public ReadOnlyCollection<string> GetNames2()
    {
        return this.names.AsReadOnly();
    }

    public void AddName2(string name)
    {
        this.names.Add(name);
    }

    public ReadOnlyCollection<string> GetLabels()
    {
        return this.labels.AsReadOnly();
    }

    public ReferenceShifter GetPrintOptions()
    {
        return this.printOptions;
    }

    public void SetPrintOptions(ReferenceShifter value)
    {
        this.printOptions = value;
    }

    public void AddLabel(string label)
    {
        this.labels.Add(label);
    }
}
