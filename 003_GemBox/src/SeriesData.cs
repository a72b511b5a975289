/*
 * Mutable holder that pairs a chart series with a start and end index and three tables: string
 * categories, object values and a further object table.
 */
using GemBox.Spreadsheet.Charts;

internal sealed class SeriesData
{
    private ChartSeries series;
    private int startIndex;
    private int endIndex;

    private ReportTable<string> categories;
    private ReportTable<object> values;
    private ReportTable<object> extraValues;

    /// <summary>
    /// Fields start as null and zero, and every setter stores its value as given, with no check
    /// that start is below end or that the tables are set.
    /// </summary>
    public SeriesData()
    {
    }

    public ChartSeries GetSeries()
    {
        return series;
    }

    public void SetSeries(ChartSeries value)
    {
        series = value;
    }

    public int GetStartIndex()
    {
        return startIndex;
    }

    public void SetStartIndex(int value)
    {
        startIndex = value;
    }

    public int GetEndIndex()
    {
        return endIndex;
    }

    public void SetEndIndex(int value)
    {
        endIndex = value;
    }

    public ReportTable<string> GetCategories()
    {
        return categories;
    }

    public void SetCategories(ReportTable<string> value)
    {
        categories = value;
    }

    public ReportTable<object> GetValues()
    {
        return values;
    }

    public void SetValues(ReportTable<object> value)
    {
        values = value;
    }

    public ReportTable<object> GetExtraValues()
    {
        return extraValues;
    }

    public void SetExtraValues(ReportTable<object> value)
    {
        extraValues = value;
    }
}
