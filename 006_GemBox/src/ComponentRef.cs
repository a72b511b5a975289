/*
 * Inverts a Bezier patch by finding parameters (u, v) that map to a point (x, y). It does this by
 * refining a tree of parameter-space cells. Each cell keeps its sub-patch's output bounds, so
 * points outside the box are rejected cheaply. On first evaluation, a cell either flattens into a
 * bilinear patch stored in the table, or splits into four child cells stored in table.Components
 * and recorded in table.Subdivisions. The chosen mode and slot index are cached, so later queries
 * reuse that decision.
 */
using System;
using System.Runtime.CompilerServices;

internal struct ComponentRef
{
    private readonly ComponentKind outputRangeX;
    private readonly ComponentKind outputRangeY;
    private readonly ComponentKind rangeU;
    private readonly ComponentKind rangeV;
    /// <summary>
    /// The mode starts as Unknown and is set once by InterpolateOrSubdivide. Because this is a
    /// struct, the cached values persist only in the instance the call runs on.
    /// </summary>
    private InterpolationMode2 mode;
    private int index;

    public ComponentRef(ComponentKind outputX, ComponentKind outputY, ComponentKind u, ComponentKind v)
    {
        mode = InterpolationMode2.Unknown;
        index = 0;
        outputRangeX = outputX;
        outputRangeY = outputY;
        rangeU = u;
        rangeV = v;
    }

    private ComponentRef(in BezierPatch patch, ComponentKind u, ComponentKind v)
    {
        mode = InterpolationMode2.Unknown;
        index = 0;
        patch.GetSubPatch(u, v).GetBounds(out outputRangeX, out outputRangeY);
        rangeU = u;
        rangeV = v;
    }

    public double GetEndValue()
    {
        return rangeV.Lower;
    }

    public bool TryInterpolate(double x, double y, in BezierPatch patch, ComponentTable table, int depth, out double u, out double v)
    {
        if (outputRangeX.Contains(x) && outputRangeY.Contains(y))
        {
            // Returns NaN parameters and false without building anything when the point lies
            // outside the cached output bounds.
            return InterpolateOrSubdivide(x, y, patch, table, depth, out u, out v);
        }

        u = double.NaN;
        v = double.NaN;
        return false;
    }

    public bool InterpolateOrSubdivide(double x, double y, in BezierPatch patch, ComponentTable table, int depth, out double u, out double v)
    {
        // The Bicubic case delegates to the four children. The Bilinear case inverts locally, then
        // maps the result into this cell's ranges. Unknown tries flattening first and falls back
        // to subdividing.
        InterpolationMode2 current = mode;
        switch (current)
        {
            case InterpolationMode2.Bicubic:
                return table.Subdivisions[index].Evaluate(x, y, patch, table, depth, out u, out v);
            case InterpolationMode2.Bilinear:
                if (table.BilinearPatches[index].TryInvert(x, y, out u, out v))
                {
                    MapToRange(u, v, out u, out v);
                    return true;
                }

                return false;
            default:
                int bilinearIndex;
                if (TryCreateBilinear(patch, table, depth, out bilinearIndex))
                {
                    mode = InterpolationMode2.Bilinear;
                    index = bilinearIndex;
                    // Reuses the Bilinear case so that the patch just created is inverted right
                    // away.
                    goto case InterpolationMode2.Bilinear;
                }

                mode = InterpolationMode2.Bicubic;
                // The subdivision slot is reserved first; the returned reference then receives the
                // four child indexes produced by Subdivide.
                ref ComponentIndexes indexes = ref table.Subdivisions.Allocate(out index);
                indexes = Subdivide(patch, table);
                return indexes.Evaluate(x, y, patch, table, depth, out u, out v);
        }
    }

    private bool TryCreateBilinear(in BezierPatch patch, ComponentTable table, int depth, out int bilinearIndex)
    {
        return patch.GetSubPatch(rangeU, rangeV).TryFlatten(table, depth, out bilinearIndex);
    }

    private ComponentIndexes Subdivide(in BezierPatch patch, ComponentTable table)
    {
        // Splits each range at Interpolate(0.5). The children are stored in the order low-u/low-v,
        // high-u/low-v, low-u/high-v, high-u/high-v, and each child computes its own bounds.
        double midU = rangeU.Interpolate(0.5);
        double midV = rangeV.Interpolate(0.5);
        ComponentKind lowerU = new ComponentKind(rangeU.Lower, midU);
        ComponentKind upperU = new ComponentKind(midU, rangeU.Upper);
        ComponentKind lowerV = new ComponentKind(rangeV.Lower, midV);
        ComponentKind upperV = new ComponentKind(midV, rangeV.Upper);
        table.Components.Allocate(out int first) = new ComponentRef(patch, lowerU, lowerV);
        table.Components.Allocate(out int second) = new ComponentRef(patch, upperU, lowerV);
        table.Components.Allocate(out int third) = new ComponentRef(patch, lowerU, upperV);
        table.Components.Allocate(out int fourth) = new ComponentRef(patch, upperU, upperV);
        return new ComponentIndexes(first, second, third, fourth);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void MapToRange(double u, double v, out double mappedU, out double mappedV)
    {
        mappedU = rangeU.Interpolate(u);
        mappedV = rangeV.Interpolate(v);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void UpdateRange(ref double value, ref double weight, double candidateValue, double candidateWeight)
    {
        double difference = candidateWeight - weight;
        if (difference > 0 || difference == 0 && candidateValue > value)
        {
            value = candidateValue;
            weight = candidateWeight;
        }
    }
}
