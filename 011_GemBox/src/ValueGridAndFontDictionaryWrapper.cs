/// <summary>
/// Keeps a fixed-size array of Cell objects and a parallel double array of the same length, and
/// aggregates over them through two shared loops. ScanRange counts and sums over an index range,
/// and FillRange overwrites values entries and totals the array. The public methods pass lambdas
/// that index back into cells or values by position, so both arrays must stay the same length. A
/// second class keeps reference entries in a sub-dictionary of a document's dictionary, creating it
/// on the first non-null write and dropping it when its last entry is removed.
/// </summary>
internal sealed class ValueGrid {
    private readonly Cell[] cells;
    private double[] values;
    public ValueGrid(int count) {
        cells = new Cell[count];
        // The values array gets the same count as cells, which the index-based lambdas below rely
        // on.
        SetValues(new double[count]);
    }
    public double[] GetValues() {
        return values;
    }
    private void SetValues(double[] newValues) {
        values = newValues;
    }
    public Cell this[int index] {
        get {
            return cells[index];
        }
        set {
            cells[index] = value;
        }
    }
    public double SumAll(System.Converter<Cell, double> converter) {
        double sum;
        // With a null filter ScanRange counts every index, so only the out sum is used here.
        ScanRange<Cell>(0, cells.Length, null, i => converter(this[i]), out sum);
        return sum;
    }
    public double SumRange(int start, int length, System.Converter<Cell, double> converter) {
        double sum;
        // Passing length + 1 makes the sum cover start through start + length inclusive; for start
        // 2 and length 3 it adds cells 2 to 5.
        ScanRange<Cell>(start, length + 1, null, i => converter(this[i]), out sum);
        return sum;
    }
    public double MaxWhere(System.Predicate<Cell> filter, System.Converter<Cell, double> converter, double initial) {
        foreach (Cell cell in cells) {
            if (filter(cell)) {
                initial = System.Math.Max(initial, converter(cell));
            }
        }
        return initial;
    }
    public double MaxValue() {
        double sum;
        // ScanRange adds every entry, so this returns the total of values; for {1, 4, 2} it
        // returns 7.
        ScanRange<double>(0, GetValues().Length, null, i => GetValues()[i], out sum);
        return sum;
    }
    public double MaxWeighted(double weight) {
        // Each values entry becomes the larger of the cell's bmzo() and the entry times weight,
        // then the updated array is summed; with weight 2, entry 3 and bmzo() 5, the entry becomes
        // 6.
        return FillRange<double>(GetValues(), 0, GetValues().Length, null, i => System.Math.Max(this[i].bmzo(), GetValues()[i] * weight), x => x);
    }
    public int CountAndSumWhere(System.Predicate<Cell> filter, System.Converter<Cell, double> converter, out double sum) {
        return ScanRange<Cell>(0, cells.Length, i => filter(this[i]), i => converter(this[i]), out sum);
    }
    public int CountAndSumValues(System.Predicate<Cell> filter, out double sum) {
        // The filter tests the cell at each index, while the sum takes the values entry at that
        // same index.
        return ScanRange<double>(0, GetValues().Length, i => filter(this[i]), i => GetValues()[i], out sum);
    }
    public bool IsSingleGap(int start, int length, out int gapIndex) {
        gapIndex = -1;
        int emptyCount = 0;
        // The bound is inclusive, so length + 1 cells are scanned.
        for (int i = start, end = start + length; i <= end; i++) {
            if (this[i].bmzy()) {
                emptyCount++;
            } else if (gapIndex == -1) {
                gapIndex = i;
            } else {
                gapIndex = -1;
                return false;
            }
        }
        // For length 3, four cells are scanned, so one cell with bmzy() false still leaves 3 and
        // passes; if all four have bmzy() true, the result is true and gapIndex stays -1.
        return emptyCount >= length;
    }
    public bool ReplaceLastEmpty(int start, int length, System.Converter<Cell, Cell> converter) {
        // Walking backward means the highest-index cell whose bmzy() is false is the one converted
        // and stored.
        for (int i = start + length; i >= start; i--) {
            Cell cell = this[i];
            if (!cell.bmzy()) {
                this[i] = converter(cell);
                return true;
            }
        }
        return false;
    }
    public double MaxFilteredWeighted(System.Predicate<Cell> filter, System.Converter<Cell, double> converter) {
        // FillRange writes only filtered indices, but its measure still adds every entry, so the
        // result is the sum of the whole values array after the update.
        return FillRange<double>(GetValues(), 0, GetValues().Length, i => filter(this[i]), i => converter(this[i]), x => x);
    }
    public double MaxConverted(System.Converter<Cell, double> converter) {
        return FillRange<double>(GetValues(), 0, GetValues().Length, null, i => converter(this[i]), x => x);
    }
    private static int ScanRange<T>(int start, int length, System.Predicate<int> filter, System.Converter<int, double> converter, out double sum) {
        int count = 0;
        sum = 0d;
        for (int i = start, end = start + length; i < end; i++) {
            if (filter == null || filter(i)) {
                count++;
                sum = sum + converter(i);
            }
        }
        return count;
    }
    /// <summary>
    /// The filter guards only the write; measure, when given, runs on every index, including
    /// entries left unchanged.
    /// </summary>
    private static double FillRange<T>(System.Collections.Generic.IList<T> target, int start, int length, System.Predicate<int> filter, System.Converter<int, T> producer, System.Converter<T, double> measure) {
        double total = 0d;
        for (int i = start, end = start + length; i < end; i++) {
            if (filter == null || filter(i)) {
                target[i] = producer(i);
            }
            if (measure != null) {
                total += measure(target[i]);
            }
        }
        return total;
    }
}
/// <summary>
/// Reads and writes three reference entries inside the sub-dictionary stored under DictionaryKey in
/// document.benj().
/// </summary>
internal sealed class FontDictionaryWrapper : ContentSource {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Document2 document;
    internal FontDictionaryWrapper(Document2 document) {
        this.document = document;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey DictionaryKey = new PdfDictionaryKey(StringLookup.ogo(-1326438659), PdfObjectTypeMask.Dictionary, 83, ExtentSize.PDF_1_5, ResolutionMode.Optional, default(System.Nullable<ResolutionMode>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey ResourceKey = new PdfDictionaryKey(StringLookup.ogo(-1326439327), PdfObjectTypeMask.Dictionary, 485, ExtentSize.PDF_1_0, ResolutionMode.Indirect, default(System.Nullable<ResolutionMode>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey ParentKey = new PdfDictionaryKey(StringLookup.ogo(-1326439278), PdfObjectTypeMask.Dictionary, 485, ExtentSize.PDF_1_0, ResolutionMode.Optional, default(System.Nullable<ResolutionMode>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey AnnotationKey = new PdfDictionaryKey(StringLookup.ogo(-1326439272), PdfObjectTypeMask.Dictionary, -741, ExtentSize.PDF_1_0, ResolutionMode.Optional, default(System.Nullable<ResolutionMode>));
    internal override PdfDictionary GetSourceDictionary() {
        return GetDictionary();
    }
    internal override IContentSource2 Source {
        get {
            return GetDictionary();
        }
    }
    private PdfDictionary GetDictionary() {
        return (PdfDictionary)(object)document.benj().angr(DictionaryKey);
    }
    private void SetDictionary(PdfDictionary dictionary) {
        document.benj().angs(DictionaryKey, dictionary);
    }
    public void SetResourceRef(PdfElement element) {
        // A null element clears the entry; otherwise the entry takes txr() of the element's
        // dictionary, while the parent and annotation setters use mqs().
        SetEntry(ResourceKey, element != null ? element.GetSourceDictionary().txr() : null);
    }
    public void SetParentRef(PdfElement element) {
        SetEntry(ParentKey, element != null ? element.GetSourceDictionary().mqs() : null);
    }
    public void SetAnnotationRef(PdfElement element) {
        SetEntry(AnnotationKey, element != null ? element.GetSourceDictionary().mqs() : null);
    }
    private PdfObject GetEntry(PdfDictionaryKey key) {
        PdfDictionary dictionary = GetDictionary();
        // A missing sub-dictionary yields null rather than being created on read.
        if (dictionary == null) {
            return null;
        }
        return dictionary.angr(key);
    }
    private void SetEntry(PdfDictionaryKey key, PdfObject value) {
        if (value == null) {
            PdfDictionary dictionary = GetDictionary();
            // Clearing an entry never creates the sub-dictionary.
            if (dictionary == null) {
                return;
            }
            // When removing the entry leaves the sub-dictionary empty, the sub-dictionary itself
            // is removed, so this path leaves no empty one behind.
            if (dictionary.Remove(key.aybl()) && dictionary.Count == 0) {
                document.benj().Remove(DictionaryKey.aybl());
                return;
            }
        } else {
            PdfDictionary dictionary = GetDictionary();
            if (dictionary == null) {
                // Created on the first non-null write and stored under DictionaryKey before the
                // entry is added.
                SetDictionary(dictionary = PdfDictionary.anft(1));
            }
            dictionary.angs(key, value);
        }
    }
}
