/*
 * Keeps a chart's axes in a dictionary keyed by a long axis id and takes part in a tree as the
 * child of an ExcelChart. Add takes ownership of an axis and gives it a fresh random id if it has
 * none. Delete drops the axis, clears its owner and resets its id to 0, so adding it again later
 * assigns a new id. GetLinkedAxes looks in the chart's id pairs, or in every member of a combo
 * chart, for axes stored here that are paired with a given axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.Charts;

internal sealed class ChartAxes_Helpers : ITreeNode, IEnumerable<ChartAxis>
{
    private readonly Dictionary<long, ChartAxis> axes = new Dictionary<long, ChartAxis>();
    private long nextId;
    private Random random = new Random();
    ExcelChart chart;

    internal ChartAxes_Helpers()
    {
    }

    internal ExcelChart Chart
    {
        get { return chart; }
        set { chart = value; }
    }

    ITreeNode ITreeNode.GetParent() { return this.Chart; }

    void ITreeNode.AddChild(ITreeNode value) { this.Chart = (ExcelChart)value; }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ITreeNode.RemoveChild(ITreeNode value)
    {
        Delete((ChartAxis)value);
    }

    /// <summary>
    /// Treats the pair as two-way: if axId is the first id, the second is looked up here, and the
    /// reverse also holds; false when axId is in neither slot or the partner is not stored.
    /// </summary>
    private bool TryGetLinkedAxis(long axId, ChartAxes axes, out ChartAxis result)
    {
        if ((axes.GetFirstAxisId() == axId) && this.axes.TryGetValue(axes.GetSecondAxisId(), out result))
            return true;
        else if ((axes.GetSecondAxisId() == axId) && this.axes.TryGetValue(axes.GetFirstAxisId(), out result))
            return true;

        result = null;
        return false;
    }

    private void Delete(long axId)
    {
        ChartAxis chartAxis;
        if (!this.axes.TryGetValue(axId, out chartAxis))
            return;

        // The title is read before the axis is detached, and a clone is set afterwards, so the
        // detached axis still has a title.
        ChartTitle title = chartAxis.IsTitleSet() ? chartAxis.Title : null;
        this.axes.Remove(axId);
        chartAxis.Owner = null;
        chartAxis.SetAxId(0);
        if (title != null)
            chartAxis.SetTitle(title.Clone());
    }

    public void Delete(ChartAxis chartAxis)
    {
        Delete(chartAxis.GetAxId());
    }

    public void Add(ChartAxis chartAxis)
    {
        // Re-adding to the current owner does nothing, which also keeps axes.Add from throwing on
        // a duplicate key.
        if (ReferenceEquals(chartAxis.Owner, this))
            return;

        // An axis held by another owner is detached through its own Delete before this collection
        // takes it over.
        if (chartAxis.Owner != null)
            chartAxis.Delete();

        // An id of 0 means unassigned. A nonzero id is kept as is, and Dictionary.Add throws if
        // another stored axis already uses it.
        if (chartAxis.GetAxId() == 0)
        {
            // Random.Next gives an id from 0x7FFF up to int.MaxValue - 1, and the draw repeats
            // until the id is not in use.
            do nextId = random.Next(0x7FFF, int.MaxValue); while (axes.ContainsKey(nextId));
            chartAxis.SetAxId(nextId);
        }

        chartAxis.Owner = this;
        axes.Add(chartAxis.GetAxId(), chartAxis);
    }

    public bool Contains(long axId)
    {
        return axes.ContainsKey(axId);
    }

    public bool TryGetValue(long axId, out ChartAxis result)
    {
        return this.axes.TryGetValue(axId, out result);
    }

    public IEnumerable<ChartAxis> GetLinkedAxes(ChartAxis chartAxis)
    {
        // With no chart set, the sequence is empty.
        if (this.Chart == null)
            yield break;

        var combo = this.Chart as ComboChart;

        if (combo != null)
        {
            // A partner named by several members of the combo is yielded only once.
            HashSet<long> returnedIds = new HashSet<long>();

            var linkedAxesLists = combo.Where(x => x.GetAxes() != null).Select(x => x.GetAxes());

            foreach (var linkedAxesList in linkedAxesLists)
            {
                ChartAxis linkedAxis;

                if (TryGetLinkedAxis(chartAxis.GetAxId(), linkedAxesList, out linkedAxis) && returnedIds.Add(linkedAxis.GetAxId()))
                    yield return linkedAxis;
            }
        }
        else
        {
            ChartAxis linkedAxis;

            if (this.Chart.GetAxes() != null && TryGetLinkedAxis(chartAxis.GetAxId(), this.Chart.GetAxes(), out linkedAxis))
                yield return linkedAxis;
        }
    }

    public IEnumerator<ChartAxis> GetEnumerator()
    {
        return axes.Values.GetEnumerator();
    }
}
