/*
 * Chart access to layout, legend, axes and the series list, with Refresh and a way to add series.
 */
using System.Collections.Generic;

internal interface IChartBuilder : jfh
{
    #region Methods

    bpv GetLayout();
    IElementConverter GetLegend();
    isw GetAxes();
    void Refresh();
    List<ConvertedStroke> GetSeries();
    void AddSeries(IPathDrawer p0, ConvertedStroke[] p1);

    #endregion
}
