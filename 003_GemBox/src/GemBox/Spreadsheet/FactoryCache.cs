/*
 * Lays out stacked bars for a chart model, and builds a color transform that applies an optional
 * adjustment and an optional matrix before an inner transform. DataBarLayout.RenderExtra splits
 * the model's series into non-inverted and inverted groups. It passes each group to LayoutBars,
 * which computes one rectangle per data point, maps it through a per-series matrix and stores it
 * on the point. ScaledTransform decides in its constructor which optional steps stay active, so
 * Transform only checks the stored values.
 */
namespace GemBox.Spreadsheet;
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;

internal sealed class DataBarLayout : ShapeBase
{
    internal DataBarLayout(ChartContext2 context) : base(context)
    {
    }
    
    /// <summary>
    /// The inverted group is laid out only when the condition on model.bvuh holds, and a null bvuh
    /// counts as false. Each group goes through its own LayoutBars call, so the two groups never
    /// share stacking sums.
    /// </summary>
    protected override void RenderExtra()
    {
        var model = (ChartModel2) this.cwae().agvv();

        DataBarLayout.LayoutBars(
            model, model.bvuk.Where(series => !series.Config.IsInverted()).ToArray());

        if (model.bvuh?.ogd.cehv() ?? false)
        {
            DataBarLayout.LayoutBars(
                model, model.bvuk.Where(series => series.Config.IsInverted()).ToArray());
        }
    }

    /// <summary>
    /// Categories run along X, one unit apart, starting at the centre of the band. Values run along
    /// Y and are stacked per category: positive values grow from zero towards larger Y, and
    /// negative ones grow towards smaller Y.
    /// </summary>
    private static void LayoutBars(ChartModel2 model, SolverContext[] seriesArray)
    {
        // Exit early if no series defined.
        if (seriesArray.Length == 0)
            return;

        float top = (float) model.bvuf.ohl();
        float height = (float) model.bvuf.ohh().__ne79eb74d6b68de42c9fb056a();
        float plotSize = (float) model.bvug.ohn();

        // The category count is the longest marker list among the series, so shorter series stop
        // early in the loop below.
        int categoryCount = 0;
        foreach (SolverContext series in seriesArray)
        {
            categoryCount = Math.Max(categoryCount, series.Config.GetMarkers().capy());
        }

        float anchorPoint = top + height / 2f;

        SeriesState firstState = seriesArray[0].Config;
        // Bar width comes from the first series' settings alone: for height 10, GetMinimum 0.5,
        // GetMaximum 0 and two series, barSize is 10 / (1 + 0.5 + 1) = 4.
        float barSize = (float) (height / (1d + firstState.GetMinimum() + (seriesArray.Length - 1) * (1d - firstState.GetMaximum())));

        float overlap = (float) (seriesArray.Length > 1
            ? barSize * firstState.GetMaximum()
            : 0d);

        // Half the width of the whole group of bars, so the offsets centre the group on the
        // anchor: with the numbers above, overlap 0 gives totalOffset 4 and offsets -4 and 0.
        float totalOffset = ((barSize * seriesArray.Length) - (overlap * (seriesArray.Length - 1))) / 2f;

        var points = new Vector2[2];

        int index = 0;
        while (index < categoryCount)
        {
            int j = 0;
            float negativeSum = 0f;
            float positiveSum = 0f;
            float startValue = 0f;
            float endValue = 0f;

            // Sums only the series up to the first one that lacks this category, which matches the
            // break below.
            float sum = (float) seriesArray.TakeWhile(series => series.aood.Length > index).Sum(series => series.aood[index].alkc());

            foreach (SolverContext series in seriesArray)
            {
                if (series.aood.Length <= index)
                {
                    // Every series after the first short one is also skipped for this category.
                    break;
                }

                float offset = (barSize * j) - (overlap * j) - totalOffset;

                var point = (DataPoint3) series.aood[index];

                if (!point.alkd())
                {
                    var value = (float) point.alkc();

                    if (sum != 0f && value != 0f)
                    {
                        // Scales each value to its share of plotSize: values 2 and 6 with plotSize
                        // 100 give 25 and 75. A zero sum, which mixed signs can produce, leaves
                        // the values unscaled.
                        value = value * plotSize / sum;
                    }

                    if (value < 0f)
                    {
                        startValue = negativeSum + value;
                        endValue = negativeSum;
                        negativeSum += value;
                    }
                    else
                    {
                        startValue = positiveSum;
                        endValue = positiveSum + value;
                        positiveSum += value;
                    }

                    points[0].X = anchorPoint + offset;
                    points[0].Y = endValue;
                    points[1].X = anchorPoint + offset + barSize;
                    points[1].Y = startValue;

                    Matrix3x2 transformation = model.bvui.anzz(series);

                    MatrixOps.vgu(in transformation, points);

                    point.alkb = new ClipRegion(points[0], points[1]);
                }

                // j advances even for points skipped by alkd, so the remaining bars keep their
                // slots in the group.
                j++;
            }

            // anchorPoint is the category's X position and moves by one unit per category.
            anchorPoint++;
            index++;
        }
    }
}

internal sealed class ScaledTransform : ColorAdaptation
{
    private readonly ColorVector? adjustment;
    private readonly AdaptationMatrix matrix;
    private readonly ColorTransformBase2 inner;

    /// <summary>
    /// An adjustment is dropped when bhns() holds for it. The matrix is replaced by its default
    /// when bjxf() is false and bjxg() is true. Both checks run once here, so Transform only runs
    /// the steps that were kept.
    /// </summary>
    public ScaledTransform(ColorVector source, ColorVector? target, ColorVector? adjustment, AdaptationMatrix matrix)
    {
        ColorVector? effectiveAdjustment;
        if (!adjustment.HasValue || !adjustment.GetValueOrDefault().bhns())
            effectiveAdjustment = adjustment;
        else
            effectiveAdjustment = default(ColorVector?);

        this.adjustment = effectiveAdjustment;

        AdaptationMatrix effectiveMatrix;
        if (matrix.bjxf() || !matrix.bjxg()) 
            effectiveMatrix = matrix;
        else
            effectiveMatrix = default(AdaptationMatrix);

        this.matrix = effectiveMatrix;
        this.inner = ColorTransformBase2.alwj(source, target);
    }

    /// <summary>
    /// The order is fixed: the adjustment first, then the matrix, then the inner transform built
    /// from source and target.
    /// </summary>
    public override ColorVector Transform(ColorVector vector)
    {
        if (this.adjustment.HasValue)
        {
            vector.bhnu(this.adjustment.GetValueOrDefault());
        }
        
        if (!this.matrix.bjxf())
        {
            vector *= this.matrix;
        }

        return this.inner.Transform(vector);
    }

    /// <summary>
    /// Reads the first three entries of array and writes the three result components to
    /// mappedArray, so both spans need at least three elements.
    /// </summary>
    public void Transform(Span<double> array, Span<double> mappedArray)
    {
        ColorVector result = Transform(new ColorVector(array[0], array[1], array[2]));

        mappedArray[0] = result.bhno;
        mappedArray[1] = result.bhnp;
        mappedArray[2] = result.bhnq;
    }
}
