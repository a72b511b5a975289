/*
 * Wraps the operations of its base class so callers can work in unscaled coordinates. Inputs pass
 * through MathHelper helpers together with scale before reaching base methods. Collected points
 * and callback arguments go through them with inverseScale on the way back. The Draw methods hand
 * values or regions to the base with a target and a clear flag. The TryCollectPoints overloads
 * then run the combine with a mode and fill rule and copy the results into caller lists. A
 * Callback, if set, is hooked in at the start of each TryCollectPoints call.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ScaledBitmapOperation : bcl
{
    private readonly double scale;
    private readonly double inverseScale;

    private PixelCallback callback;
    private readonly string precisionMessage = StringResources.GetString(1104334544);

    /// <summary>
    /// Precision must lie between −8 and 8. The default of 2 gives scale 100 and inverse 0.01,
    /// while −1 gives scale 0.1 and inverse 10.
    /// </summary>
    public ScaledBitmapOperation(int precision = 2)
    {
        if (precision < -8 || precision > 8)
            throw new CodecException(precisionMessage);

        scale = Math.Pow(10, precision);
        inverseScale = 1 / scale;
    }

    /// <summary>
    /// Gets or sets a delegate to be called by the <see cref="ScaledBitmapOperation"/> instance to calculate a transformation.
    /// </summary>
    /// <seealso cref="PixelCallback"/>
    public PixelCallback Callback { get => this.callback; set => this.callback = value; }

    /// <summary>
    /// Sets the base's rbb hook only while a Callback exists. Each TryCollectPoints calls this
    /// first, so a Callback assigned between calls is picked up on the next one.
    /// </summary>
    private void UpdateHandler()
    {
        rbb = Callback != null ? new bcl.ZFillHandler(TransformNode) : null;
    }

    private void TransformNode(NodeValue first, NodeValue second, NodeValue third, NodeValue fourth, ref NodeValue result)
    {
        // The node and its four neighbours are each passed through MathHelper.akpa with
        // inverseScale before reaching the callback, which may rewrite point.
        Vector22 point = MathHelper.akpa(result, inverseScale);

        Callback?.Invoke(
            MathHelper.akpa(first, inverseScale),
            MathHelper.akpa(second, inverseScale),
            MathHelper.akpa(third, inverseScale),
            MathHelper.akpa(fourth, inverseScale),
            ref point
        );

        // Only ajss is taken from the callback's point; yuy and yuz are kept from the original
        // result.
        result = new NodeValue(result.yuy, result.yuz, point.ajss);
    }

    /// <summary>
    /// Passes the value through MathHelper.akpe with scale before rdb, so callers supply unscaled
    /// data.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawImage(ShareValue value, SelectionTarget target, bool clear)
    {
        rdb(MathHelper.akpe(value, scale), target, clear);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawRegion(efm region, SelectionTarget target, bool clear)
    {
        rdc(MathHelper.akpf(region, scale), target, clear);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawSubject(ShareValue value)
    {
        DrawImage(value, SelectionTarget.Subject, false);
    }

    /// <summary>
    /// The inverted variants differ only in passing true as the clear flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawSubjectInverted(ShareValue value)
    {
        DrawImage(value, SelectionTarget.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawClip(ShareValue value)
    {
        DrawImage(value, SelectionTarget.Clip, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawSubject(efm region)
    {
        DrawRegion(region, SelectionTarget.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawSubjectInverted(efm region)
    {
        DrawRegion(region, SelectionTarget.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DrawClip(efm region)
    {
        DrawRegion(region, SelectionTarget.Clip, false);
    }

    /// <returns><see langword="true"/> if successful.</returns>
    public bool TryCollectPoints(RegionCombineMode mode, FillRule2 rule, efm first, efm second)
    {
        var firstSource = new CollectorSource(0);
        var secondSource = new CollectorSource(0);
        UpdateHandler();
        bool success = true;

        // Both lists are cleared before the run, so after a failure the caller finds them empty
        // and the method returns false.
        first.Clear();
        second.Clear();

        // Any exception from the combine becomes a false result instead of propagating.
        try
        {
            rdz(mode, rule);
            rfp(firstSource, secondSource);
        }
        catch
        {
            success = false;
        }

        // rcq runs whether or not the combine failed, before the outcome is checked.
        rcq();

        if (!success)
            return false;

        // Capacity is set to the collected count before copying, and each point passes through
        // MathHelper.akpg with inverseScale.
        first.Capacity = firstSource.Count;
        foreach (ExecutionContext point in firstSource)
            first.Add(MathHelper.akpg(point, inverseScale));

        second.Capacity = secondSource.Count;
        foreach (ExecutionContext point in secondSource)
            second.Add(MathHelper.akpg(point, inverseScale));

        return true;
    }

    /// <returns><see langword="true"/> if successful.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryCollectPoints(RegionCombineMode mode, FillRule2 rule, efm points)
    {
        // Collects into a fresh second list that is then thrown away.
        return TryCollectPoints(mode, rule, points, new efm(0));
    }

    /// <returns><see langword="true"/> if successful.</returns>
    public bool TryCollectPoints(RegionCombineMode mode, FillRule2 rule, aon data, efm points)
    {
        data.acly();
        points.Clear();

        // raw and data.amcn(scale) are set before the handler and the combine; the output is
        // copied only when something was collected.
        raw = true;
        data.amcn(scale);

        UpdateHandler();

        CollectorSource source = new CollectorSource(0);
        bool success = true;

        try
        {
            rdz(mode, rule);
            rfu(data, source);
        }
        catch
        {
            success = false;
        }

        rcq();

        if (!success)
            return false;

        if (source.Count > 0)
        {
            points.Capacity = source.Count;
            foreach (ExecutionContext point in source)
                points.Add(MathHelper.akpg(point, inverseScale));
        }

        return true;
    }

    /// <returns><see langword="true"/> if successful.</returns>
    public bool TryCollectPoints(RegionCombineMode mode, FillRule2 rule, aon data)
    {
        // Discards the collected points and reports only whether the run succeeded.
        return TryCollectPoints(mode, rule, data, new efm(0));
    }

    /// <summary>
    /// Represents a delegate to be called by the <see cref="ScaledBitmapOperation"/> instance to calculate
    /// a transformation of four points.
    /// </summary>
    public delegate void PixelCallback(Vector22 first, Vector22 second, Vector22 third, Vector22 fourth, ref Vector22 result);
}
