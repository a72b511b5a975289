/// <summary>
/// Places the data labels of each chart group after a layout change. For each non-null label it
/// computes a point from the category and its value, fills missing values by the mode from
/// box.bvue.pto(), maps the point through the box's grid-canvas matrix, and offsets the label by
/// the group's LabelPosition. It then hands the label to SortByZOrderAndDrawReader, which can
/// re-place and draw it. Groups without a Graph, and labels without a computable point, are
/// skipped.
/// </summary>
internal sealed class LabelPositioner : dje_z9PP3V5H49R2J9U68STJ9MURNGW2HPLLNSA_ejd
{
    /// <summary>
    /// Set at construction; when true, x comes from the category cell's chal() value instead of the
    /// category index.
    /// </summary>
    readonly bool _plotCategoriesAsNumbers;

    internal LabelPositioner(ChartContext2 axAdapter, bool isTickMarkLabelsOffset) : base(axAdapter)
    {
        _plotCategoriesAsNumbers = isTickMarkLabelsOffset;
    }

    /// <summary>
    /// Fills a missing value from its neighbours, using the mean of both or whichever one exists;
    /// neighbours that are NaN count as missing. For index 3 with neighbours 10 and 20 it returns
    /// 15, and a point with no neighbours gives 0.
    /// </summary>
    static float GetCategoryValue(eop data, int categoryIndex)
    {
        float prevCategoryVal = float.NaN, nextCategoryVal = float.NaN;

        if (categoryIndex > 0)
            prevCategoryVal = (float)data[categoryIndex - 1].anoc();

        if (categoryIndex < data.capy() - 1)
            nextCategoryVal = (float)data[categoryIndex + 1].anoc();

        // Both values are missing.
        if (float.IsNaN(prevCategoryVal) && float.IsNaN(nextCategoryVal))
            return 0;
        // Previous value is missing.
        if (float.IsNaN(prevCategoryVal))
            return nextCategoryVal;
        // Next value is missing.
        if (float.IsNaN(nextCategoryVal))
            return prevCategoryVal;

        return (prevCategoryVal + nextCategoryVal) / 2;
    }

    internal override void OnLayoutChanged()
    {
        var box = (ChartModel2)(object)ResolveHost().agvv();
        var boxToGridCanvasMatrix = box.bvui.anzv;
        // This offset is added to every category x, so index 2 with a gap of 0.5 gives x 2.5; the
        // gap is 0 when box.bvuf.ogd.cegp() is true.
        var gapWidth = box.bvuf.ogd.cegp() ? 0 : 0.5f;

        foreach (SolverContext chartGroup in box.bvuk)
        {
            var dataLabels = chartGroup.Graph;

            // No data labels?
            if (dataLabels == null)
                continue;

            var axBox = box.bvue.pub().FindRow(chartGroup.Config.amab());

            for (var i = 0; i < dataLabels.cata.Length; i++)
            {
                var label = dataLabels.cata[i];

                if (label == null)
                    continue;

                var dataPos = this.AddDataLabelsPos(box, gapWidth, chartGroup, axBox, i);
                if (dataPos == null)
                    continue;

                var location = dataPos.Value;
                // The position offsets below apply to this transformed point, not to the raw data
                // point.
                location = MatrixOps.vgu(in boxToGridCanvasMatrix, in location);

                // The offsets use the label's __n8f46ca9a91c880aa6d72f76f() and
                // __nc0b8d37c6f2aec5ff772d7c5() values; with the latter at 12, OutsideEnd
                // subtracts 17 from y and InsideEnd adds 5.
                switch (chartGroup.Graph.cate)
                {
                    case LabelPosition.Left:
                        label.__n6c9b347fa4507696d6537e42(location.X - (label.__n8f46ca9a91c880aa6d72f76f() + label.__nc0b8d37c6f2aec5ff772d7c5() * 0.5));
                        label.__n20ae78ecc3316b4c4ae7388f(location.Y - label.__nc0b8d37c6f2aec5ff772d7c5() / 2);
                        break;
                    case LabelPosition.Right:
                        label.__n6c9b347fa4507696d6537e42(location.X + label.__nc0b8d37c6f2aec5ff772d7c5() * 0.5);
                        label.__n20ae78ecc3316b4c4ae7388f(location.Y - label.__nc0b8d37c6f2aec5ff772d7c5() / 2);
                        break;
                    case LabelPosition.OutsideEnd:
                        label.__n6c9b347fa4507696d6537e42(location.X - label.__n8f46ca9a91c880aa6d72f76f() / 2);
                        label.__n20ae78ecc3316b4c4ae7388f(location.Y - label.__nc0b8d37c6f2aec5ff772d7c5() * 1.41666666666666666667);
                        break;
                    case LabelPosition.InsideEnd:
                        label.__n6c9b347fa4507696d6537e42(location.X - label.__n8f46ca9a91c880aa6d72f76f() / 2);
                        label.__n20ae78ecc3316b4c4ae7388f(location.Y + label.__nc0b8d37c6f2aec5ff772d7c5() * 0.41666666666666666667);
                        break;
                    default:
                        label.__n6c9b347fa4507696d6537e42(location.X - label.__n8f46ca9a91c880aa6d72f76f() / 2);
                        label.__n20ae78ecc3316b4c4ae7388f(location.Y - label.__nc0b8d37c6f2aec5ff772d7c5() / 2);
                        break;
                }

                // This runs last, so a label that has a format loses the position set in the
                // switch above.
                this.SortByZOrderAndDrawReader(box, label, location);
            }
        }
    }

    /// <summary>
    /// Does nothing when GetFormat() returns null. Otherwise it sets x to location.X plus
    /// __n8f46ca9a91c880aa6d72f76f(). It sets y to location.Y, less half of
    /// __nc0b8d37c6f2aec5ff772d7c5() when bvci() is positive. It then passes the format and
    /// box.bvui.bbae() to __nd9d7e0d23f59e4ec0abe3542.
    /// </summary>
    void SortByZOrderAndDrawReader(ChartModel2 box, PlotOptions label, System.Numerics.Vector2 location)
    {
        var ldr = label.GetFormat();
        if (ldr == null)
            return;

        label.__n6c9b347fa4507696d6537e42(location.X + label.__n8f46ca9a91c880aa6d72f76f());
        label.__n20ae78ecc3316b4c4ae7388f(ldr.bvci() > 0 ? location.Y - label.__nc0b8d37c6f2aec5ff772d7c5() / 2 : location.Y);

        label.__nd9d7e0d23f59e4ec0abe3542(ldr, box.bvui.bbae(), null, null);
    }

    /// <summary>
    /// Returns (category x + gap, value). When the value is NaN, Zero and Span give a point whose x
    /// is always the index, never the cell value; any other mode returns null.
    /// </summary>
    System.Numerics.Vector2? AddDataLabelsPos(ChartModel2 box, float gapWidth, SolverContext chartGroup, ValueSeries.ValueCursor axBox, int catNum)
    {
        var val = (float)chartGroup.Config.amaq()[catNum].anoc();

        if (float.IsNaN(val) == false)
        {
            var cat = this._plotCategoriesAsNumbers ? (float)axBox.GetCell(catNum).chal() : catNum;
            return new System.Numerics.Vector2(cat + gapWidth, val);
        }

        switch (box.bvue.pto())
        {
            case EmptyValueMode.Zero:
                return new System.Numerics.Vector2(catNum + gapWidth, 0);

            case EmptyValueMode.Span:
                var categoryVal = GetCategoryValue(chartGroup.Config.amaq(), catNum);
                return new System.Numerics.Vector2(catNum + gapWidth, categoryVal);

            default:
                return null;
        }
    }
}
