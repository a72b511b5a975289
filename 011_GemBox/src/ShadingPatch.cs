/*
 * A node in a hit-testing tree over a Bezier patch: it covers an x, y box and the u, v parameter
 * ranges behind it, and maps a point inside the box back to u, v. On its first Evaluate a node
 * settles its mode: bilinear when the split patch passes TryHitTest, keeping that bilinear index,
 * otherwise bicubic, adding four child nodes to context.Patches and a quad entry to context.Quads.
 * Later calls reuse the stored mode and index, which live in this struct, so evaluating a copy
 * loses them.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

struct ShadingPatch
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DecodeRange xRange;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DecodeRange yRange;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DecodeRange uRange;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DecodeRange vRange;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PatchMode mode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int index;

    public ShadingPatch(
        DecodeRange xRange,
        DecodeRange yRange,
        DecodeRange uRange,
        DecodeRange vRange)
    {
        this.mode = PatchMode.Unknown;
        this.index = 0;
        this.xRange = xRange;
        this.yRange = yRange;
        this.uRange = uRange;
        this.vRange = vRange;
    }

    /// <summary>
    /// Child constructor: the x and y ranges come from splitting the patch over the given u, v
    /// ranges, and the node starts undecided.
    /// </summary>
    ShadingPatch(
        in BezierPatch patch,
        DecodeRange uRange,
        DecodeRange vRange)
    {
        this.mode = PatchMode.Unknown;
        this.index = 0;

        patch
            .Split(uRange, vRange)
            .TryGetSplitHalves(out this.xRange, out this.yRange);

        this.uRange = uRange;
        this.vRange = vRange;
    }

    public double GetMaxV() => this.vRange.Start;

    /// <summary>
    /// Points outside the x, y box are rejected with NaN outputs and false before any patch work.
    /// </summary>
    public bool TryEvaluate(double x, double y, in BezierPatch patch, HitContext context, int count,
        out double parameterizedX, out double parameterizedY)
    {
        if (this.xRange.Contains(x) && this.yRange.Contains(y))
        {
            return this.Evaluate(x, y, in patch, context, count, out parameterizedX,
                out parameterizedY);
        }

        parameterizedX = double.NaN;
        parameterizedY = double.NaN;

        return false;
    }

    public bool Evaluate(double x, double y, in BezierPatch patch, HitContext context, int count,
        out double parameterizedX, out double parameterizedY)
    {
        switch (this.mode)
        {
            case PatchMode.Bicubic:
                return context.Quads[this.index].TryCombineHits(x, y, in patch, context,
                    count, out parameterizedX, out parameterizedY);

            case PatchMode.Bilinear:
                if (context.BilinearPatches[this.index].TryMap(x, y, out parameterizedX, out parameterizedY))
                {
                    // TryMap yields coordinates local to the bilinear patch, and ToParameters
                    // turns them into this node's u and v.
                    this.ToParameters(parameterizedX, parameterizedY, out parameterizedX, out parameterizedY);

                    return true;
                }

                return false;

            default:
                // An undecided node caches the bilinear choice and then falls into that case.
                if (this.TryGetBilinearIndex(in patch, context, count, out int bilinearIndex))
                {
                    this.mode = PatchMode.Bilinear;
                    this.index = bilinearIndex;
                    goto case PatchMode.Bilinear;
                }

                this.mode = PatchMode.Bicubic;
                // The quad slot is reserved before Subdivide adds the four children to
                // context.Patches, then filled with their indexes.
                ref var quad = ref context.Quads.AddSlot(out this.index);
                quad = this.Subdivide(in patch, context);

                return quad.TryCombineHits(x, y, in patch, context, count, out parameterizedX,
                    out parameterizedY);
        }
    }

    bool TryGetBilinearIndex(in BezierPatch patch, HitContext context, int count, out int bilinearIndex)
    {
        return patch
            .Split(this.uRange, this.vRange).TryHitTest(context, count, out bilinearIndex);
    }

    /// <summary>
    /// Cuts each range at its Lerp(0.5) point and adds the children in the order low u low v, high
    /// u low v, low u high v, high u high v.
    /// </summary>
    QuadIndices Subdivide(in BezierPatch patch, HitContext context)
    {
        var uMiddle = this.uRange.Lerp(0.5);
        var vMiddle = this.vRange.Lerp(0.5);

        var firstU = new DecodeRange(this.uRange.Start, uMiddle, true);
        var secondU = new DecodeRange(uMiddle, this.uRange.End, true);

        var firstV = new DecodeRange(this.vRange.Start, vMiddle, true);
        var secondV = new DecodeRange(vMiddle, this.vRange.End, true);

        context.Patches.AddSlot(out int firstIndex) = new ShadingPatch(in patch, firstU,
            firstV);
        context.Patches.AddSlot(out int secondIndex) = new ShadingPatch(in patch, secondU,
            firstV);
        context.Patches.AddSlot(out int thirdIndex) = new ShadingPatch(in patch, firstU,
            secondV);
        context.Patches.AddSlot(out int fourthIndex) = new ShadingPatch(in patch, secondU,
            secondV);

        return new QuadIndices(firstIndex, secondIndex, thirdIndex, fourthIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    void ToParameters(double x, double y, out double parameterizedX, out double parameterizedY)
    {
        parameterizedX = this.uRange.Lerp(x);
        parameterizedY = this.vRange.Lerp(y);
    }

    /// <summary>
    /// Keeps the candidate when it has a larger y, or an equal y and a larger x. Example: from (1,
    /// 2), candidate (3, 2) replaces it, while (5, 1) does not.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void Extend(ref double x, ref double y,
        double candidateX, double candidateY)
    {
        double deltaY = candidateY - y;
        if (deltaY > 0.0 || (deltaY == 0.0 && candidateX > x))
        {
            x = candidateX;
            y = candidateY;
        }
    }
}
