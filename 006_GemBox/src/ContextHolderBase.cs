using System;

internal abstract class ContextHolderBase
{
    private ChartSeries series;

    protected ContextHolderBase(ChartSeries series)
    {
        SetContext(series);
    }

    protected ChartSeries GetContext()
    {
        return series;
    }

    protected void SetContext(ChartSeries value)
    {
        series = value;
    }
}
