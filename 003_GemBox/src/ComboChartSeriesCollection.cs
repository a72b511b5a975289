internal sealed partial class ComboChartSeriesCollection : GemBox.Spreadsheet.Charts.ChartSeriesCollection {
    internal ComboChartSeriesCollection(GemBox.Spreadsheet.Charts.ComboChart chart) : base(chart) {
    }

    /// <summary>
    /// The cast throws InvalidCastException if bcpw() yields anything other than a ComboChart.
    /// </summary>
    private GemBox.Spreadsheet.Charts.ComboChart GetComboChart() {
        return (GemBox.Spreadsheet.Charts.ComboChart)(object)this.bcpw();
    }

    /// <summary>
    /// Flattens the sequences that DelegateCache.aepa selects for each child chart, in the combo
    /// chart's enumeration order; the selector delegate is created once and then reused, and the
    /// sequence is re-evaluated on every enumeration.
    /// </summary>
    private System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.Charts.ChartSeries> GetAllSeries() {
        return
            System.Linq.Enumerable.SelectMany<GemBox.Spreadsheet.Charts.ExcelChart, GemBox.Spreadsheet.Charts.ChartSeries>
                (
                (System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.Charts.ExcelChart>)GetComboChart(),
                ComboChartSeriesCollection.DelegateCache.SeriesSelector ?? (ComboChartSeriesCollection.DelegateCache.SeriesSelector = new System.Func<GemBox.Spreadsheet.Charts.ExcelChart, System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.Charts.ChartSeries>>(ComboChartSeriesCollection.DelegateCache.Instance.aepa)));
    }

    /// <summary>
    /// Adds up the per-chart value from DelegateCache.aepb over all child charts; a combo chart
    /// with no children yields 0.
    /// </summary>
    public override int Count {
        get {
            return
                System.Linq.Enumerable.Sum<GemBox.Spreadsheet.Charts.ExcelChart>((System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.Charts.ExcelChart>)GetComboChart(),
                    ComboChartSeriesCollection.DelegateCache.CountSelector ?? (ComboChartSeriesCollection.DelegateCache.CountSelector = new System.Func<GemBox.Spreadsheet.Charts.ExcelChart, int>(ComboChartSeriesCollection.DelegateCache.Instance.aepb)));
        }
    }

    /// <summary>
    /// Uses the last child chart, but if the combo chart is empty it first adds an Area chart, so
    /// creation and attach calls always have a target.
    /// </summary>
    private GemBox.Spreadsheet.Charts.ExcelChart GetOrAddLastChart() {
        return System.Linq.Enumerable.LastOrDefault<GemBox.Spreadsheet.Charts.ExcelChart>
                   ((System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.Charts.ExcelChart>)GetComboChart()) ??
               GetComboChart().Add(GemBox.Spreadsheet.Charts.ChartType.Area);
    }

    /// <summary>
    /// ElementAt walks the flattened sequence: with child charts holding 2 and 3 series, index 3 is
    /// the second series of the second chart; an index outside the total throws.
    /// </summary>
    protected override GemBox.Spreadsheet.Charts.ChartSeries GetItemCore(int index) {
        return System.Linq.Enumerable.ElementAt<GemBox.Spreadsheet.Charts.ChartSeries>(GetAllSeries(), index);
    }

    /// <summary>
    /// New series are always created in the last child chart, never in an earlier one.
    /// </summary>
    protected override GemBox.Spreadsheet.Charts.ChartSeries CreateCore() { return GetOrAddLastChart().Series.bcpy(); }
    protected override GemBox.Spreadsheet.Charts.ChartSeries AddCore() { return GetOrAddLastChart().Series.Add(); }

    protected override GemBox.Spreadsheet.Charts.ChartSeries AddCore(string name, string values) {
        return GetOrAddLastChart().Series.Add(name, values);
    }

    protected override GemBox.Spreadsheet.Charts.ChartSeries AddCore(string name, System.Collections.IEnumerable values) {
        return GetOrAddLastChart().Series.Add(name, values);
    }

    /// <summary>
    /// Takes a snapshot array of the flattened series before copying it into the target array.
    /// </summary>
    protected override void CopyToCore(System.Array array, int index) {
        System.Linq.Enumerable.ToArray<GemBox.Spreadsheet.Charts.ChartSeries>(GetAllSeries()).CopyTo(array, index);
    }

    protected override System.Collections.Generic.IEnumerator<GemBox.Spreadsheet.Charts.ChartSeries> GetEnumeratorCore() {
        return GetAllSeries().GetEnumerator();
    }

    /// <summary>
    /// Attach and detach are routed to the last child chart, which GetOrAddLastChart may create
    /// first.
    /// </summary>
    internal override void AttachSeries(GemBox.Spreadsheet.Charts.ChartSeries series) {
        GetOrAddLastChart().Series.AttachSeries(series);
    }

    internal override void DetachSeries(GemBox.Spreadsheet.Charts.ChartSeries series) {
        GetOrAddLastChart().Series.DetachSeries(series);
    }

    /// <summary>
    /// Linear scan over the flattened sequence that compares by reference, so an equal but distinct
    /// series is not matched; returns -1 when absent.
    /// </summary>
    internal override int IndexOfSeries(GemBox.Spreadsheet.Charts.ChartSeries series) {
        var index = 0;

        foreach (var current in GetAllSeries()) {
            if ((object)series == (object)current) {
                return index;
            }

            index++;
        }

        return -1;
    }

    /// <summary>
    /// The null-conditional yields null for a null series, which fails the reference comparison and
    /// short-circuits before series.bgvh is dereferenced; otherwise the series' own collection must
    /// also accept it.
    /// </summary>
    internal override bool __n8164b6eefc67bce92bbed869(GemBox.Spreadsheet.Charts.ChartSeries series) {
        return (object)series?.bgvh.bcpw() == (object)GetComboChart() && series.bgvh.__n8164b6eefc67bce92bbed869(series);
    }

    public override void Move(int currentIndex, int newIndex) {
        // Reordering across the flattened view is rejected on every call.
        throw new System.NotSupportedException(anj.qid(1693522326));
    }

    /// <summary>
    /// Resolves the flattened index to a series and deletes that series.
    /// </summary>
    public override void RemoveAt(int index) { GetItemCore(index).Delete(); }

    /// <summary>
    /// Empties each child chart's series but leaves the child charts themselves in the combo chart.
    /// </summary>
    public override void Clear() {
        foreach (var chart in GetComboChart()) {
            chart.Series.Clear();
        }
    }

    [System.Serializable]
    private sealed partial class DelegateCache {
        /// <summary>
        /// Creates the single Instance whose methods back the cached selector delegates.
        /// </summary>
        static DelegateCache() { Instance = new ComboChartSeriesCollection.DelegateCache(); }
        public DelegateCache() { }
    }
}
