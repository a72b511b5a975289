/*
 * These types serve separate jobs in PDF, image and font handling. VariantSet is an ICC
 * named-color element that requires all of its entries to have the same second-triple length, and
 * compares by value. TrendSmoother gathers statistics from a histogram and blends them into a
 * forecast. DilationFilter paints per-group masks from rectangle, circle or image segments, then
 * runs a separable windowed maximum over a tree of nodes. The rest are a transform-aware shader
 * base, readers that resolve font subtables from offset lists, an RGBA byte color, and a per-pixel
 * byte shuffler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
/// <summary>
/// Immutable named-color element: an item array plus a name, a description text and an integer
/// kind, all fixed at construction and all part of equality.
/// </summary>
internal sealed class VariantSet : ElementBase, IEquatable<VariantSet>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int itemLength;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string description;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int kind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NamedColorKey[] items;

    /// <summary>
    /// Each shorter constructor passes 0 for the kind, null for the texts or CurveKind.Unknown for
    /// the color-space argument to the five-argument constructor, which does all validation.
    /// </summary>
    public VariantSet(NamedColorKey[] components)
        : this(0, null, null, components, CurveKind.Unknown)
    {
    }

    public VariantSet(string name, string tintTransform, NamedColorKey[] components)
        : this(0, name, tintTransform, components, CurveKind.Unknown)
    {
    }

    public VariantSet(int descriptions, string name, string tintTransform, NamedColorKey[] components)
        : this(descriptions, name, tintTransform, components, CurveKind.Unknown)
    {
    }

    public VariantSet(NamedColorKey[] components, CurveKind alternateColorSpace)
        : this(0, null, null, components, alternateColorSpace)
    {
    }

    public VariantSet(string name, string tintTransform, NamedColorKey[] components, CurveKind alternateColorSpace)
        : this(0, name, tintTransform, components, alternateColorSpace)
    {
    }

    /// <summary>
    /// Requires a non-null component array whose entries all report the same second-triple length,
    /// treating a null triple as length 0. An empty array is accepted and gives an item length of
    /// 0.
    /// </summary>
    public VariantSet(int descriptions, string name, string tintTransform, NamedColorKey[] components, CurveKind alternateColorSpace)
        : base(IccTagType.NamedColor2, alternateColorSpace)
    {
        // The filter carries the expected length into the Any predicate below without needing a
        // lambda closure.
        VariantSet.LengthFilter filter = new VariantSet.LengthFilter();
        Guard2.RequireNotNull(components, ResourceStrings.ResolveString(1898409726));
        filter.ExpectedLength = 0;
        if (components.Length > 0)
        {
            // The first component sets the reference length. For example, if it has three values,
            // every other component must also have three.
            filter.ExpectedLength = components[0].GetSecondTriple()?.Length ?? 0;
            // Fails as soon as one component differs. For instance, a null triple counts as 0,
            // which does not match 3.
            Guard2.RequireFalse(components.Any(filter.IsLengthMismatch), ResourceStrings.ResolveString(1898409726), ResourceStrings.ResolveString(1898409715));
        }

        kind = descriptions;
        itemLength = filter.ExpectedLength;
        this.name = name;
        description = tintTransform;
        items = components;
    }

    public int GetItemLength()
    {
        return itemLength;
    }

    public string GetName()
    {
        return name;
    }

    public string GetDescription()
    {
        return description;
    }

    public int GetKind()
    {
        return kind;
    }

    public NamedColorKey[] GetItems()
    {
        return items;
    }

    /// <summary>
    /// Equality through the base type works only against another VariantSet, so mixed element types
    /// never compare equal.
    /// </summary>
    public override bool Equals(ElementBase other)
    {
        if (other is VariantSet set)
        {
            return Equals(set);
        }

        return false;
    }

    public bool Equals(VariantSet other)
    {
        if (other == null)
        {
            return false;
        }

        if ((object)this == other)
        {
            return true;
        }

        // The cheap scalar checks, including the base element state, run first so that the
        // element-wise item comparison is reached only when everything else already matches.
        if (base.Equals((ElementBase)other) && GetItemLength() == other.GetItemLength() && string.Equals(GetName(), other.GetName()) && string.Equals(GetDescription(), other.GetDescription()) && GetKind() == other.GetKind())
        {
            // Compares the items pairwise in order using the default equality of NamedColorKey.
            // Arrays of different lengths are unequal.
            return MemoryExtensions.SequenceEqual((ReadOnlySpan<NamedColorKey>)MemoryExtensions.AsSpan(GetItems()), other.GetItems());
        }

        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is VariantSet other)
        {
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the item count rather than the item contents. This stays consistent with Equals,
        // because equal sets always have the same count.
        return HashCode.Combine(GetKey(), GetItemLength(), GetName(), GetDescription(), GetKind(), GetItems().Length);
    }

    /// <summary>
    /// Holds the reference length so the validation predicate can be an instance method.
    /// </summary>
    private sealed class LengthFilter
    {
        public int ExpectedLength;

        internal bool IsLengthMismatch(NamedColorKey nf1)
        {
            return (nf1.GetSecondTriple()?.Length ?? 0) != ExpectedLength;
        }
    }
}
internal sealed partial class TrendSmoother
{
    /// <summary>
    /// Running value built from the bfki terms: one term is subtracted for each nonzero bin and one
    /// term for the total is added at the end. Forecast blends it with the other counters.
    /// </summary>
    private double estimate;

    private uint sum;

    private int count;

    /// <summary>
    /// Largest single bin value seen since the last Reset.
    /// </summary>
    private uint peak;

    /// <summary>
    /// Starts at uint.MaxValue so that "no bin seen yet" is distinguishable. AccumulateSpan
    /// overwrites it with each nonzero index it meets.
    /// </summary>
    private uint floor;

    public TrendSmoother()
    {
        SetEstimate(0.0);
        SetSum(0u);
        SetCount(0);
        SetPeak(0u);
        SetFloor(uint.MaxValue);
    }

    public double GetEstimate()
    {
        return estimate;
    }

    public void SetEstimate(double value)
    {
        estimate = value;
    }

    public uint GetSum()
    {
        return sum;
    }

    public void SetSum(uint value)
    {
        sum = value;
    }

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public uint GetPeak()
    {
        return peak;
    }

    public void SetPeak(uint value)
    {
        peak = value;
    }

    public uint GetFloor()
    {
        return floor;
    }

    public void SetFloor(uint value)
    {
        floor = value;
    }

    /// <summary>
    /// Restores the constructor state. Every Accumulate method calls it first, so the results never
    /// carry over between histograms.
    /// </summary>
    public void Reset()
    {
        SetEstimate(0.0);
        SetSum(0u);
        SetCount(0);
        SetPeak(0u);
        SetFloor(uint.MaxValue);
    }

    /// <summary>
    /// Returns 0 when at most one bin was counted. For two bins it returns 0.99×sum +
    /// 0.01×estimate. Otherwise it blends 2×sum − peak with the estimate using a weight of 0.95 for
    /// three bins, 0.7 for four and 0.627 for five or more, and the result is never below the
    /// estimate.
    /// </summary>
    public double Forecast()
    {
        double num;
        if (GetCount() < 5)
        {
            if (GetCount() <= 1)
            {
                return 0.0;
            }

            if (GetCount() == 2)
            {
                return 0.99 * (double)GetSum() + 0.01 * GetEstimate();
            }

            // Reached only for counts 3 and 4. A count of 3 selects 0.95 and a count of 4 selects
            // 0.7.
            num = ((GetCount() != 3) ? 0.7 : 0.95);
        }
        else
        {
            num = 0.627;
        }

        // The subtraction is done in uint before conversion to double. For example, sum 10 and
        // peak 6 give 14.
        double num2 = 2u * GetSum() - GetPeak();
        // Weighted mix. With a weight of 0.627, a raw value of 14 and an estimate of 4, this gives
        // 0.627×14 + 0.373×4 ≈ 10.27.
        num2 = num * num2 + (1.0 - num) * GetEstimate();
        // Keeps the larger of the two values. If the blend is NaN, the comparison is false and the
        // estimate is returned.
        if (!(GetEstimate() < num2))
        {
            return GetEstimate();
        }

        return num2;
    }

    /// <summary>
    /// Scans the first w bins, counting and summing only nonzero ones and tracking their maximum.
    /// Bins at index w and beyond are ignored.
    /// </summary>
    public void AccumulateSpan(Span<uint> hist, int w)
    {
        Reset();
        for (int i = 0; i < w; i++)
        {
            if (hist[i] == 0)
            {
                continue;
            }

            SetSum(GetSum() + hist[i]);
            // Overwritten for each nonzero bin, so after the loop this holds the index of the last
            // nonzero bin in the range.
            SetFloor((uint)i);
            int num = GetCount();
            SetCount(num + 1);
            SetEstimate(GetEstimate() - MathHelper.bfki(hist[i]));
            if (GetPeak() < hist[i])
            {
                SetPeak(hist[i]);
            }
        }

        // The total's term is added only once, after all the per-bin terms have been subtracted.
        SetEstimate(GetEstimate() + MathHelper.bfki(GetSum()));
    }

    /// <summary>
    /// Groups equal neighboring values into runs. AddRun is called whenever the value changes, with
    /// the new value, the index where it starts and the run state passed by reference, so it can
    /// close the previous run.
    /// </summary>
    public void AccumulateWithComparer(uint[] hist, int w, ScoreAccumulator lower)
    {
        int num2;
        int num = 0;
        // Reads bin 0 before Reset, which means the histogram must hold at least one entry. Reset
        // does not touch the array, so this order is harmless.
        uint num3 = hist[0];
        Reset();
        for (num2 = 1; num2 < w; num2++)
        {
            uint num4 = hist[num2];
            if (num4 != num3)
            {
                AddRun(num4, num2, ref num3, ref num, lower);
            }
        }

        // A final AddRun with value 0 at index w closes the last open run. If w is 1 or less, the
        // loop never runs and this uses index 1.
        AddRun(0u, num2, ref num3, ref num, lower);
        SetEstimate(GetEstimate() + MathHelper.bfki(GetSum()));
    }

    /// <summary>
    /// Same run scan as AccumulateWithComparer, but each bin is the sum of hist and incr at that
    /// index. Both arrays must cover w entries.
    /// </summary>
    public void AccumulateSums(uint[] hist, uint[] incr, int w, ScoreAccumulator lower)
    {
        int num2;
        int num = 0;
        uint num3 = hist[0] + incr[0];
        Reset();
        for (num2 = 1; num2 < w; num2++)
        {
            uint num4 = hist[num2] + incr[num2];
            if (num4 != num3)
            {
                AddRun(num4, num2, ref num3, ref num, lower);
            }
        }

        AddRun(0u, num2, ref num3, ref num, lower);
        SetEstimate(GetEstimate() + MathHelper.bfki(GetSum()));
    }

    /// <summary>
    /// Identical to AccumulateWithComparer, reading hist directly.
    /// </summary>
    public void AccumulateRuns(uint[] hist, int w, ScoreAccumulator lower)
    {
        int num2;
        int num = 0;
        uint num3 = hist[0];
        Reset();
        for (num2 = 1; num2 < w; num2++)
        {
            uint num4 = hist[num2];
            if (num4 != num3)
            {
                AddRun(num4, num2, ref num3, ref num, lower);
            }
        }

        AddRun(0u, num2, ref num3, ref num, lower);
        SetEstimate(GetEstimate() + MathHelper.bfki(GetSum()));
    }
}
/// <summary>
/// Per group, it paints a mask in which covered pixels take the group's value. It can then widen
/// that mask with a windowed maximum over a node tree and later copies rectangles of it out on
/// request.
/// </summary>
internal sealed class DilationFilter : TraversalBase
{
    /// <summary>
    /// Source whose width and height must match every image segment; its origin places the segment
    /// image.
    /// </summary>
    private CodecBase2 codec;

    /// <summary>
    /// One mask per group, laid out row-major with the root node's width as stride. Buffers are
    /// reused across calls when they are large enough.
    /// </summary>
    private int[][] masks;

    /// <summary>
    /// Scratch space for the window maxima at even and odd positions within one row or column. Each
    /// half holds (max(width,height)+1)/2 entries.
    /// </summary>
    private int[] evenMaxima;

    private int[] oddMaxima;

    /// <summary>
    /// Working copy of one row or column, padded with zeros on both sides so that windows near the
    /// edges read zeros.
    /// </summary>
    private int[] lineBuffer;

    private bool hasMask;

    private bool[] groupHasMask;

    public DilationFilter(Segment3[] segments, int groupCount, CodecBase2 codec)
        : base(segments, groupCount)
    {
        masks = new int[groupCount][];
        groupHasMask = new bool[groupCount];
        this.codec = codec;
    }

    /// <summary>
    /// Builds the group's mask on first use, then copies the requested rectangle of it into the
    /// region's buffer packed as width×height. It returns false and copies nothing when the group
    /// has no mask.
    /// </summary>
    public override bool ProcessNode(IntArray region, TreeNodeBase node, int value, int groupIndex)
    {
        int left = region.auug;
        int top = region.auuh;
        int width = region.auui;
        int height = region.auuj;
        int stride = node.awra;
        int[] target = (int[])region.__n77352e6915743b7c0d7bba93();
        if (!visited[groupIndex])
        {
            MarkNode(node, value, groupIndex);
            visited[groupIndex] = true;
        }

        // A group whose segments covered no pixel keeps a false flag, so callers see "nothing to
        // apply" rather than an all-zero copy.
        if (!groupHasMask[groupIndex])
        {
            return false;
        }

        int[] mask = masks[groupIndex];
        // Copying starts at the bottom-right of the rectangle and works backwards. For stride 10,
        // left 2, top 1, width 3 and height 2, the source starts at 24 and the destination at 5.
        int source = (top + height - 1) * stride + left + width - 1;
        int destination = width * height - 1;
        int skip = stride - width;
        for (int row = height; row > 0; row--)
        {
            for (int column = width; column > 0; column--)
            {
                target[destination] = mask[source];
                source--;
                destination--;
            }

            // After each row the source index jumps back over the stride−width pixels outside the
            // rectangle. In the example, 21 minus 7 gives 14, which is row 1, column 4.
            source -= skip;
        }

        return true;
    }

    public override string ToString()
    {
        return ResourceStrings.ResolveString(1898357189);
    }

    /// <summary>
    /// Rebuilds the group's mask over the node's width×height area. It walks segments from last to
    /// first, so earlier segments overwrite later ones where they overlap. It then records whether
    /// anything was painted and, when the node has children and something was painted, dilates the
    /// mask.
    /// </summary>
    public override void MarkNode(TreeNodeBase _pGlyphData, int nOpacity, int nGroupIndex)
    {
        Segment3[] segments = vertices;
        int width = _pGlyphData.awra;
        int height = _pGlyphData.awrb;
        int num = ((height < width) ? width : height);
        int[] mask;
        // Allocates only when the existing buffer is missing or too small. Otherwise it clears
        // just the part in use, because stale values from another node would leak into the mask.
        if (masks[nGroupIndex] == null || masks[nGroupIndex].Length < height * width)
        {
            masks[nGroupIndex] = new int[height * width];
            mask = masks[nGroupIndex];
        }
        else
        {
            mask = masks[nGroupIndex];
            Array.Clear(mask, 0, height * width);
        }

        if (evenMaxima == null || evenMaxima.Length < (num + 1) / 2)
        {
            evenMaxima = new int[(num + 1) / 2];
        }

        if (oddMaxima == null || oddMaxima.Length < (num + 1) / 2)
        {
            oddMaxima = new int[(num + 1) / 2];
        }

        hasMask = false;
        // Only segments tagged with this group take part, and every painted pixel receives the
        // same value, nOpacity.
        for (int num2 = segments.Length - 1; num2 >= 0; num2--)
        {
            if (segments[num2].aogo != nGroupIndex)
            {
                continue;
            }

            int num3 = nOpacity;
            if (segments[num2].aogm)
            {
                PgmImageReader reader = segments[num2].aogl;
                // Image segments must have exactly the codec's dimensions. Any mismatch throws
                // instead of painting a partial mask.
                if (codec.__n6f9a75317a82aad1fab1c0a7() != reader.__n6f9a75317a82aad1fab1c0a7() || codec.__n11cb2cf9fd4660ba751b6599() != reader.__n11cb2cf9fd4660ba751b6599())
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898358303));
                }

                int num4 = codec.__nf69e79f18069a2ba1bb60228();
                int num5 = codec.__n5585e9cd117f990d1ad8c931();
                // The right and bottom edges are inclusive: origin plus size minus one.
                int num6 = num4 + codec.__n6f9a75317a82aad1fab1c0a7() - 1;
                int num7 = num5 + codec.__n11cb2cf9fd4660ba751b6599() - 1;
                // Skips segments whose inclusive rectangle does not touch the node's area, which
                // starts at awqw and awqx.
                if (num4 <= _pGlyphData.awqw + width && num5 <= _pGlyphData.awqx + height && num6 >= _pGlyphData.awqw && num7 >= _pGlyphData.awqx)
                {
                    num4 -= _pGlyphData.awqw;
                    num6 -= _pGlyphData.awqw;
                    num5 -= _pGlyphData.awqx;
                    num7 -= _pGlyphData.awqx;
                    int nd = 0;
                    int num8 = 0;
                    // When the image starts left of or above the node, the clipped amount becomes
                    // the starting column or row inside the image, and painting starts at local 0.
                    if (num4 < 0)
                    {
                        nd = -num4;
                        num4 = 0;
                    }

                    if (num5 < 0)
                    {
                        num8 = -num5;
                        num5 = 0;
                    }

                    // The width is clipped at the node's right edge. For example, a local span of
                    // 3..12 in a node 10 wide gives 10 − 3 = 7 columns.
                    int num10 = ((num6 < width - 1) ? (num6 + 1 - num4) : (width - num4));
                    int rows = ((num7 < height - 1) ? (num7 + 1 - num5) : (height - num5));
                    IntArray region = new IntArray();
                    // Samples equal to this value count as background and leave the mask
                    // untouched. Any other sample marks the pixel.
                    int background = -PgmImageReader.SampleOffset;
                    int marked = 0;
                    region.auug = nd;
                    region.auui = num10;
                    region.auuj = 1;
                    // The mask index starts at the bottom-right of the clipped area, and the image
                    // rows are fetched from the last to the first.
                    int num9 = (num5 + rows - 1) * width + num4 + num10 - 1;
                    int num11 = width - num10;
                    for (int num12 = rows; num12 > 0; num12--)
                    {
                        // Each step asks the reader for a single row of num10 samples, starting at
                        // image column nd. The returned region is reused for the next row.
                        region.auuh = num8 + num12 - 1;
                        region = (IntArray)(object)reader.ApplyStep(region, 0);
                        int[] samples = region.__na9e80f73f678c647417e5540();
                        int num13 = num10;
                        while (num13 > 0)
                        {
                            if (samples[num13 - 1] != background)
                            {
                                mask[num9] = num3;
                                marked++;
                            }

                            num13--;
                            num9--;
                        }

                        // Skips the mask columns outside the clipped span to reach the end of the
                        // row above.
                        num9 -= num11;
                    }

                    // The mask flag is set only if at least one sample was not background, so an
                    // all-background image adds nothing.
                    if (marked != 0)
                    {
                        hasMask = true;
                    }
                }
            }
            else if (segments[num2].aogn)
            {
                // Rectangle segment: origin aogp and aogq with size aogr by aogs. It uses the same
                // inclusive-edge overlap test and clipping as image segments, but fills every
                // pixel in the clipped area.
                int num4 = segments[num2].aogp;
                int num5 = segments[num2].aogq;
                int num6 = segments[num2].aogr + num4 - 1;
                int num7 = segments[num2].aogs + num5 - 1;
                if (num4 <= _pGlyphData.awqw + width && num5 <= _pGlyphData.awqx + height && num6 >= _pGlyphData.awqw && num7 >= _pGlyphData.awqx)
                {
                    // Set as soon as the rectangles overlap, before any pixel is filled.
                    hasMask = true;
                    num4 -= _pGlyphData.awqw;
                    num6 -= _pGlyphData.awqw;
                    num5 -= _pGlyphData.awqx;
                    num7 -= _pGlyphData.awqx;
                    num4 = ((num4 < 0) ? 0 : num4);
                    num5 = ((num5 < 0) ? 0 : num5);
                    int num15 = num4;
                    int num16 = num5;
                    int num17 = ((num6 < width - 1) ? (num6 + 1 - num4) : (width - num4));
                    int num18 = ((num7 < height - 1) ? (num7 + 1 - num5) : (height - num5));
                    int num19 = (num16 + num18 - 1) * width + num15 + num17 - 1;
                    int num20 = num17;
                    int num21 = width - num20;
                    for (int num12 = num18; num12 > 0; num12--)
                    {
                        int num13 = num20;
                        while (num13 > 0)
                        {
                            mask[num19] = num3;
                            num13--;
                            num19--;
                        }

                        num19 -= num21;
                    }
                }
            }
            else
            {
                // Circle segment: the center is moved to node-local coordinates and aogv is the
                // radius. Every node pixel is tested.
                int num22 = segments[num2].aogt - _pGlyphData.awqw;
                int num23 = segments[num2].aogu - _pGlyphData.awqx;
                int num24 = segments[num2].aogv;
                int num19 = height * width - 1;
                for (int num13 = height - 1; num13 >= 0; num13--)
                {
                    for (int num12 = width - 1; num12 >= 0; num12--)
                    {
                        // Strictly inside only. With radius 2 centered at (0,0), (1,1) gives 2 < 4
                        // and is painted, while (2,0) gives 4 and is not.
                        if ((num12 - num22) * (num12 - num22) + (num13 - num23) * (num13 - num23) < num24 * num24)
                        {
                            mask[num19] = num3;
                            hasMask = true;
                        }

                        num19--;
                    }
                }
            }
        }

        groupHasMask[nGroupIndex] = hasMask;

        // Nodes without children stop after painting, and no dilation is done.
        if (!_pGlyphData.awqp)
        {
            return;
        }

        Element3 gms = _pGlyphData.__n4ddf48e21c8041400bce61a1();
        Element3 gms2 = _pGlyphData.__nc49fb892e5eef3b9417757a5();
        int num25 = gms.__n2398c17fdbfb138be6bf0fdc() + gms.__n60900683035273b96b394095();
        int num26 = gms.__nbbdec7aefe5df7edbbd611c8() + gms.__n59e2c2fea5c45130caef5c47();
        int num27 = gms2.__n2398c17fdbfb138be6bf0fdc() + gms2.__n60900683035273b96b394095();
        int num28 = gms2.__nbbdec7aefe5df7edbbd611c8() + gms2.__n59e2c2fea5c45130caef5c47();
        num25 = ((num25 > num26) ? num25 : num26);
        num27 = ((num27 > num28) ? num27 : num28);
        num25 = ((num25 > num27) ? num25 : num27);
        // Sized as the larger node dimension plus the largest even or odd window reach, left plus
        // right, taken from both window elements.
        lineBuffer = new int[num + num25];
        if (hasMask)
        {
            DilateNode(_pGlyphData, width, height, nGroupIndex);
        }
    }

    /// <summary>
    /// Applies a windowed maximum to the node's area, first along rows and then along columns. Each
    /// row or column is rewritten with its even-position results first and its odd-position results
    /// after them, and the same is then done for each of the four child nodes.
    /// </summary>
    private void DilateNode(TreeNodeBase node, int stride, int height, int groupIndex)
    {
        int offsetX = node.awqy;
        int offsetY = node.awqz;
        int nodeWidth = node.awra;
        int nodeHeight = node.awrb;
        int[] mask = masks[groupIndex];
        int[] even = evenMaxima;
        int[] odd = oddMaxima;
        int[] line = lineBuffer;
        // Recursion ends at nodes without children.
        if (!node.awqp)
        {
            return;
        }

        Element3 element = node.__nc49fb892e5eef3b9417757a5();
        int leftEven = element.__n2398c17fdbfb138be6bf0fdc();
        int leftOdd = element.__nbbdec7aefe5df7edbbd611c8();
        int rightEven = element.__n60900683035273b96b394095();
        int rightOdd = element.__n59e2c2fea5c45130caef5c47();
        // Window lengths. Even positions look leftEven back and rightEven ahead, and odd positions
        // use their own reaches.
        int evenSpan = leftEven + rightEven + 1;
        int oddSpan = leftOdd + rightOdd + 1;
        // Even and odd follow absolute coordinates, so local column c is even when (awqw + c) is
        // even. A parity of 1 means local column 0 is odd.
        int parity = node.awqw % 2;
        int lastEven;
        int lastOdd;
        // Last index of each half. For a width of 5 with parity 0, evens are 0, 2 and 4 (last
        // index 2) and odds are 1 and 3 (last index 1).
        if (node.awra % 2 == 0)
        {
            lastEven = nodeWidth / 2 - 1;
            lastOdd = lastEven;
        }
        else if (parity == 0)
        {
            lastEven = (nodeWidth + 1) / 2 - 1;
            lastOdd = nodeWidth / 2 - 1;
        }
        else
        {
            lastOdd = (nodeWidth + 1) / 2 - 1;
            lastEven = nodeWidth / 2 - 1;
        }

        int leftPad = (leftEven > leftOdd) ? leftEven : leftOdd;
        int rightPad = (rightEven > rightOdd) ? rightEven : rightOdd;
        // Zeros on both sides of the copied line. Since values below 0 never beat the starting
        // maximum of 0, the padding acts as empty pixels.
        for (int index = leftPad - 1; index >= 0; index--)
        {
            line[index] = 0;
        }

        for (int index = leftPad + nodeWidth - 1 + rightPad; index >= nodeWidth; index--)
        {
            line[index] = 0;
        }

        // Starts one stride past the last row, because the loop subtracts the stride before using
        // the index.
        int rowEnd = (offsetY + nodeHeight) * stride + offsetX + nodeWidth - 1;
        for (int row = nodeHeight - 1; row >= 0; row--)
        {
            rowEnd -= stride;
            int source = rowEnd;
            // Copying the row into the line first allows the results to be written back into the
            // same mask row without reading values that were already replaced.
            int index = nodeWidth - 1 + leftPad;
            for (int remaining = nodeWidth; remaining > 0; remaining--)
            {
                line[index] = mask[source];
                source--;
                index--;
            }

            // The window for even position p ends at line index leftPad + parity + 2p + rightEven
            // and spans evenSpan entries going back. This start is for the last p, and it moves
            // back by 2 for each earlier p.
            int start = leftPad + parity + 2 * lastEven + rightEven;
            for (int position = lastEven; position >= 0; position--)
            {
                int maximum = 0;
                index = start;
                for (int remaining = evenSpan; remaining > 0; remaining--)
                {
                    if (line[index] > maximum)
                    {
                        maximum = line[index];
                    }

                    index--;
                }

                even[position] = maximum;
                start -= 2;
            }

            // Odd positions sit at local 1 − parity + 2p, so their window ends leftPad − parity +
            // 2p + 1 + rightOdd.
            start = leftPad - parity + 2 * lastOdd + 1 + rightOdd;
            for (int position = lastOdd; position >= 0; position--)
            {
                int maximum = 0;
                index = start;
                for (int remaining = oddSpan; remaining > 0; remaining--)
                {
                    if (line[index] > maximum)
                    {
                        maximum = line[index];
                    }

                    index--;
                }

                odd[position] = maximum;
                start -= 2;
            }

            // The row is written back from its right end: the odd results fill the rightmost
            // lastOdd+1 slots and the even results fill the slots before them.
            int target = rowEnd;
            for (int position = lastOdd; position >= 0; position--)
            {
                mask[target] = odd[position];
                target--;
            }

            for (int position = lastEven; position >= 0; position--)
            {
                mask[target] = even[position];
                target--;
            }
        }

        // The vertical pass repeats the same steps over columns, using the other window element
        // and taking parity from awqx and the node height.
        element = node.__n4ddf48e21c8041400bce61a1();
        leftEven = element.__n2398c17fdbfb138be6bf0fdc();
        leftOdd = element.__nbbdec7aefe5df7edbbd611c8();
        rightEven = element.__n60900683035273b96b394095();
        rightOdd = element.__n59e2c2fea5c45130caef5c47();
        evenSpan = leftEven + rightEven + 1;
        oddSpan = leftOdd + rightOdd + 1;
        parity = node.awqx % 2;
        if (node.awrb % 2 == 0)
        {
            lastEven = nodeHeight / 2 - 1;
            lastOdd = lastEven;
        }
        else if (parity == 0)
        {
            lastEven = (nodeHeight + 1) / 2 - 1;
            lastOdd = nodeHeight / 2 - 1;
        }
        else
        {
            lastOdd = (nodeHeight + 1) / 2 - 1;
            lastEven = nodeHeight / 2 - 1;
        }

        leftPad = (leftEven > leftOdd) ? leftEven : leftOdd;
        rightPad = (rightEven > rightOdd) ? rightEven : rightOdd;
        for (int index = leftPad - 1; index >= 0; index--)
        {
            line[index] = 0;
        }

        for (int index = leftPad + nodeHeight - 1 + rightPad; index >= nodeHeight; index--)
        {
            line[index] = 0;
        }

        // Starts one past the last column of the bottom row, because the loop decrements before
        // use. Each column is then read upwards in stride steps.
        int columnEnd = (offsetY + nodeHeight - 1) * stride + offsetX + nodeWidth;
        for (int column = nodeWidth - 1; column >= 0; column--)
        {
            columnEnd--;
            int source = columnEnd;
            int index = nodeHeight - 1 + leftPad;
            for (int remaining = nodeHeight; remaining > 0; remaining--)
            {
                line[index] = mask[source];
                source -= stride;
                index--;
            }

            int start = leftPad + parity + 2 * lastEven + rightEven;
            for (int position = lastEven; position >= 0; position--)
            {
                int maximum = 0;
                index = start;
                for (int remaining = evenSpan; remaining > 0; remaining--)
                {
                    if (line[index] > maximum)
                    {
                        maximum = line[index];
                    }

                    index--;
                }

                even[position] = maximum;
                start -= 2;
            }

            start = leftPad - parity + 2 * lastOdd + 1 + rightOdd;
            for (int position = lastOdd; position >= 0; position--)
            {
                int maximum = 0;
                index = start;
                for (int remaining = oddSpan; remaining > 0; remaining--)
                {
                    if (line[index] > maximum)
                    {
                        maximum = line[index];
                    }

                    index--;
                }

                odd[position] = maximum;
                start -= 2;
            }

            int target = columnEnd;
            for (int position = lastOdd; position >= 0; position--)
            {
                mask[target] = odd[position];
                target -= stride;
            }

            for (int position = lastEven; position >= 0; position--)
            {
                mask[target] = even[position];
                target -= stride;
            }
        }

        // The four children are processed after this node's whole area has been rewritten.
        if (node.awqp)
        {
            DilateNode(node.__n9f849671f3ffc0d129559c53(), stride, height, groupIndex);
            DilateNode(node.__nf5930fe18fc70051581c9b8c(), stride, height, groupIndex);
            DilateNode(node.__nb67c5b573e556f8bcf599324(), stride, height, groupIndex);
            DilateNode(node.__nce3da4beeb1c9382148e72be(), stride, height, groupIndex);
        }
    }
}
/// <summary>
/// Shader base holding a coordinate mode and a 3×2 transform. Derived types produce a transformed
/// copy of themselves when bounds are applied.
/// </summary>
internal abstract class GradientShader : Transformable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CoordinateMode2 mode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly Matrix3x2 transform;

    protected GradientShader(CoordinateMode2 type, in Matrix3x2 matrix)
    {
        mode = type;
        transform = matrix;
    }

    public CoordinateMode2 GetMode()
    {
        return mode;
    }

    /// <summary>
    /// Acts only when the mode is not its zero value and either the caller's type is
    /// ShadingType1Function or the transform is not identity. In that case it notifies the provider
    /// with false and returns a transformed shader built from the provider's rectangle and matrix.
    /// Otherwise it returns false and leaves result unchanged.
    /// </summary>
    internal sealed override bool ApplyBounds<TBoundsProvider>(ref TBoundsProvider boundsProvider, CoordinateMode2 alternateColorSpaceType, ref Transformable result)
    {
        if (GetMode() != 0 && (alternateColorSpaceType == CoordinateMode2.ShadingType1Function || !transform.IsIdentity))
        {
            boundsProvider.__n8dc7579fb50c0d71e590491f(false);
            result = ApplyTransform(boundsProvider.__ne37fa8a11a02e3e87e879e39(), boundsProvider.__n7afbece169e7a21a5eacb298());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Derived types build the transformed copy from the given bounds and base matrix.
    /// </summary>
    private protected abstract GradientShader ApplyTransform(in PreciseRect pAxialShadingBoundsProvider2, in Matrix3x2 baseTransformMatrix);
}
/// <summary>
/// Each reader takes its header fields and offset lists from the reader's current position. It then
/// resolves every offset relative to the given table start, so an offset of 10 with a table start
/// of 1000 reads at 1000 + 10.
/// </summary>
internal static class CMapParser
{
    /// <summary>
    /// Reads one ushort offset and a count, then that many ushort offsets. Every listed entry is
    /// resolved, including zero offsets, and then the single offset is resolved.
    /// </summary>
    internal static Font2[] ReadSubtableArray(ByteReader sr, long sfntOffset, out CharacterMapBase offsetToIndexToLocFormat)
    {
        ushort value = sr.las();
        ushort lengthInTableRecords = sr.lar();
        // The offsets are held in a pooled buffer that the finally block disposes, even if
        // resolving a subtable throws.
        PooledBuffer3<ushort> fmw2 = new PooledBuffer3<ushort>(lengthInTableRecords);
        try
        {
            Span<ushort> span = fmw2.GetSpan();
            sr.lat(span);
            Font2[] array = new Font2[lengthInTableRecords];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = Font2.aodx(sr, sfntOffset + span[i]);
            }

            offsetToIndexToLocFormat = CharacterMapBase.ReadAt(sr, sfntOffset + value);
            return array;
        }
        finally
        {
            fmw2.Dispose();
        }
    }

    /// <summary>
    /// Reads two single offsets and a counted offset list. The two single subtables are resolved
    /// before the list.
    /// </summary>
    internal static CharacterMapBase ReadPairSubtables(ByteReader sr, long sfntOffset, out ImageSegment glyphEncoding, out CMapSection[] auxTables)
    {
        ushort value = sr.las();
        ushort value2 = sr.las();
        ushort lengthInTableRecords = sr.lar();
        PooledBuffer3<ushort> fmw = new PooledBuffer3<ushort>(lengthInTableRecords);
        try
        {
            Span<ushort> span = fmw.GetSpan();
            sr.lat(span);
            CharacterMapBase result = CharacterMapBase.ReadAt(sr, sfntOffset + value);
            glyphEncoding = ImageSegment.Read(sr, sfntOffset + value2);
            auxTables = new CMapSection[lengthInTableRecords];
            for (int i = 0; i < auxTables.Length; i++)
            {
                // A zero offset means the entry is absent and leaves a null slot in the array.
                if (span[i] > 0)
                {
                    auxTables[i] = CMapSection.ayfs(sr, sfntOffset + span[i]);
                }
            }

            return result;
        }
        finally
        {
            fmw.Dispose();
        }
    }

    /// <summary>
    /// Reads a count and a second count, then the first count of offsets and the second count of
    /// pairs. Only after that are the offsets resolved, so the pairs are read in stream order.
    /// </summary>
    internal static UShortPair[] ReadLookupArray(ByteReader sr, long sfntOffset, out CharacterMapBase[] itemVarStore)
    {
        ushort num2 = sr.lar();
        ushort itemCounts = sr.lar();
        ushort[] array = sr.lat(num2);
        UShortPair[] result = UShortPair.ReadArray(sr, itemCounts);
        itemVarStore = new CharacterMapBase[num2];
        for (int num = 0; num < itemVarStore.Length; num++)
        {
            itemVarStore[num] = CharacterMapBase.ReadAt(sr, sfntOffset + array[num]);
        }

        return result;
    }

    internal static ObjectTable[] ReadOffsetArray(ByteReader sr, long sfntOffset, out CharacterMapBase lookupList)
    {
        ushort value = sr.las();
        ushort lengthInTableRecords = sr.lar();
        PooledBuffer3<ushort> fmw2 = new PooledBuffer3<ushort>(lengthInTableRecords);
        try
        {
            Span<ushort> span = fmw2.GetSpan();
            sr.lat(span);
            ObjectTable[] array = new ObjectTable[lengthInTableRecords];
            for (int i = 0; i < array.Length; i++)
            {
                if (span[i] > 0)
                {
                    array[i] = ObjectTable.Read(sr, sfntOffset + span[i]);
                }
            }

            lookupList = CharacterMapBase.ReadAt(sr, sfntOffset + value);
            return array;
        }
        finally
        {
            fmw2.Dispose();
        }
    }

    /// <summary>
    /// Four single offsets and a counted offset list come first. The list entries are resolved,
    /// with zeros left as null, and then the four single subtables.
    /// </summary>
    internal static RecordTable[] ReadFeatureRecords(ByteReader sr, long otMathTableOffset, out CharacterMapBase mathConstants, out ImageSegment mathGlyphInfo, out ImageSegment mathVariants, out ImageSegment mathExtendedShapes)
    {
        ushort value = sr.las();
        ushort value2 = sr.las();
        ushort value3 = sr.las();
        ushort value4 = sr.las();
        ushort lengthInTableRecords = sr.lar();
        // With a count of zero, the shared empty array is returned and no list is read.
        RecordTable[] array = Array.Empty<RecordTable>();
        if (lengthInTableRecords != 0)
        {
            ushort[] array2 = new ushort[lengthInTableRecords];
            for (int i = 0; i < lengthInTableRecords; i++)
            {
                array2[i] = sr.las();
            }

            array = new RecordTable[lengthInTableRecords];
            for (int j = 0; j < array.Length; j++)
            {
                if (array2[j] > 0)
                {
                    array[j] = RecordTable.Read(sr, otMathTableOffset + array2[j]);
                }
            }
        }

        mathConstants = CharacterMapBase.ReadAt(sr, otMathTableOffset + value);
        mathGlyphInfo = ImageSegment.Read(sr, otMathTableOffset + value2);
        mathVariants = ImageSegment.Read(sr, otMathTableOffset + value3);
        mathExtendedShapes = ImageSegment.Read(sr, otMathTableOffset + value4);
        return array;
    }

    /// <summary>
    /// Reads three counted offset lists followed by a counted pair list, and only then resolves
    /// each offset list against the same base offset.
    /// </summary>
    internal static UShortPair[] ReadClassDefinitions(ByteReader sr, long markGlyphSetsTableOffset, out CharacterMapBase[] coverages1, out CharacterMapBase[] coverages2, out CharacterMapBase[] coverages3)
    {
        ushort lengthInTableRecords = sr.lar();
        ushort[] value = sr.lat(lengthInTableRecords);
        ushort lengthInTableRecords2 = sr.lar();
        ushort[] value2 = sr.lat(lengthInTableRecords2);
        ushort lengthInTableRecords3 = sr.lar();
        ushort[] value3 = sr.lat(lengthInTableRecords3);
        ushort lengthInTableRecords4 = sr.lar();
        UShortPair[] result = UShortPair.ReadArray(sr, lengthInTableRecords4);
        coverages1 = CharacterMapBase.ReadAllAt(sr, markGlyphSetsTableOffset, value);
        coverages2 = CharacterMapBase.ReadAllAt(sr, markGlyphSetsTableOffset, value2);
        coverages3 = CharacterMapBase.ReadAllAt(sr, markGlyphSetsTableOffset, value3);
        return result;
    }
}
/// <summary>
/// Four-byte color with separate red, green, blue and alpha components.
/// </summary>
internal readonly struct ContentData
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte red;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte green;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte blue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte alpha;

    private ContentData(byte red, byte green, byte blue, byte alpha)
    {
        this.red = red;
        this.green = green;
        this.blue = blue;
        this.alpha = alpha;
    }

    public byte GetRed()
    {
        return red;
    }

    public byte GetGreen()
    {
        return green;
    }

    public byte GetBlue()
    {
        return blue;
    }

    /// <summary>
    /// Stores the four bytes in stream order as red, green, blue and alpha. At end of stream,
    /// ReadByte returns −1, which becomes 255 after the cast.
    /// </summary>
    public static ContentData ReadArgb(Stream s)
    {
        int num = s.ReadByte();
        int num2 = s.ReadByte();
        int num3 = s.ReadByte();
        int num4 = s.ReadByte();
        return new ContentData((byte)num, (byte)num2, (byte)num3, (byte)num4);
    }

    public static ContentData ReadBgra(Stream s)
    {
        int num = s.ReadByte();
        int num2 = s.ReadByte();
        int num3 = s.ReadByte();
        int num4 = s.ReadByte();
        // The first byte becomes blue and the third becomes red, while green and alpha keep their
        // places.
        return new ContentData((byte)num3, (byte)num2, (byte)num, (byte)num4);
    }

    /// <summary>
    /// Writes red, green, blue and alpha in order, matching what ReadArgb reads back.
    /// </summary>
    public void WriteTo(Stream s)
    {
        s.WriteByte(GetRed());
        s.WriteByte(GetGreen());
        s.WriteByte(GetBlue());
        s.WriteByte(alpha);
    }

    public override string ToString()
    {
        // The handler is sized for 6 literal characters and 3 values. Alpha is not part of the
        // text.
        DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(6, 3);
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898437039));
        defaultInterpolatedStringHandler.AppendFormatted(GetRed());
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898437567));
        defaultInterpolatedStringHandler.AppendFormatted(GetGreen());
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898437567));
        defaultInterpolatedStringHandler.AppendFormatted(GetBlue());
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898437031));
        return defaultInterpolatedStringHandler.ToStringAndClear();
    }

    /// <summary>
    /// The conversion drops alpha: the brush is always built with 255 as its first argument.
    /// </summary>
    public static implicit operator Brush4(ContentData v)
    {
        return new Brush4(byte.MaxValue, v.GetRed(), v.GetGreen(), v.GetBlue());
    }

    public static implicit operator ContentData(Brush4 c)
    {
        // If the brush cannot give its components, the result is black with alpha 255.
        if (!c.jev(out var a, out byte t, out byte t2, out var t3))
        {
            return new ContentData(0, 0, 0, byte.MaxValue);
        }

        return new ContentData(t, t2, t3, a);
    }
}
/// <summary>
/// Rewrites 32-bit pixels in a span, keeping two of each pixel's bytes as they are.
/// </summary>
[StructLayout(LayoutKind.Auto)]
internal readonly struct ChannelSwapper : ISimdOperation, IPixelOrdered
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    public byte __n07befe6d563632dddd32791e()
    {
        return Hashing.beo.xll(3, 0, 1, 2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> sourcePixels, Span<byte> targetPixels)
    {
        ref uint reference = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(sourcePixels));
        ref uint reference2 = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(targetPixels));
        // Works on whole 4-byte groups only. Trailing bytes are neither read nor written, and the
        // target must be at least as long as the source.
        for (int i = 0; i < sourcePixels.Length / 4; i++)
        {
            uint num = Unsafe.Add(ref reference, i);
            // On a little-endian machine, this keeps bytes 1 and 3 of the pixel in place.
            uint num2 = num & 0xFF00FF00;
            // Bytes 0 and 2 are isolated and passed to vud with 16. The result is added to the
            // kept bytes, and the sum is stored.
            uint num3 = AbsDifferenceSums.vud(num & 0xFF00FF, 16);
            Unsafe.Add(ref reference2, i) = num2 + num3;
        }
    }
}
