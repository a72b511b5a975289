/// <summary>
/// Tracks drawing state on top of a DrawingContext3 target: a transform, a pending path with its
/// brush and pen, a table of numbered resources and a list of saved copies. Transform changes reach
/// the target as deltas, so the state and the target stay in step. Segments gather in a lazily
/// created builder. CommitBuilder turns them into the current path and moves the pending brush and
/// pen into the slots used for drawing, and Flush draws that path and clears it. PushState and
/// PopState snapshot and restore the fields, and Dispose pops a clip still set on the target.
/// </summary>
internal sealed class RenderState4 : System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingContext3 target;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4.PathBuilder2 pathBuilder;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool stateFlag;

    /// <summary>
    /// Values stored by SetResource under numeric keys; AddResource selects from here by the
    /// runtime type of the value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<uint, object> resources = new System.Collections.Generic.Dictionary<uint, object>();

    /// <summary>
    /// Key of the resource last selected as fill brush, so RemoveResource clears the selection only
    /// when that same key goes away.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint fillBrushKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint clipPenKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint imageSourceKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint pathKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint recordKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LayoutBudget parentState;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FontResolver2 defaultStyle;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<RenderState4> savedStates = new System.Collections.Generic.List<RenderState4>();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4 currentPath;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 primaryBrush;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stroke outlinePen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 fillBrush = Brush4.jei;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stroke clipPen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 strokeBrush = PresetColors.ahys;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private object tag;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextFont imageSource;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4 clipPath;

    public RenderState4(DrawingContext3 target, LayoutBudget parentState = null)
    {
        this.target = target;
        this.parentState = parentState;
        // Without a parent, a resolver built from four nulls stands in for the inherited style.
        defaultStyle = parentState?.vhv() ?? new FontResolver2(null, null, null, null);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public LayoutBudget ParentState => parentState;

    public FontResolver2 GetDefaultStyle()
    {
        return defaultStyle;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PathGeometry4 CurrentPath
    {
        get { return currentPath; }
        set { currentPath = value; }
    }

    public Brush4 GetPrimaryBrush()
    {
        return primaryBrush;
    }

    public void SetPrimaryBrush(Brush4 brush)
    {
        primaryBrush = brush;
    }

    public Stroke GetOutlinePen()
    {
        return outlinePen;
    }

    public void SetOutlinePen(Stroke pen)
    {
        outlinePen = pen;
    }

    public Brush4 GetFillBrush()
    {
        return fillBrush;
    }

    public void SetFillBrush(Brush4 brush)
    {
        fillBrush = brush;
    }

    public Brush4 GetStrokeBrush()
    {
        return strokeBrush;
    }

    public void SetStrokeBrush(Brush4 brush)
    {
        strokeBrush = brush;
    }

    public Stroke GetClipPen()
    {
        return clipPen;
    }

    public void SetClipPen(Stroke pen)
    {
        clipPen = pen;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public object Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public TextFont GetImageSource()
    {
        return imageSource;
    }

    public void SetImageSource(TextFont font)
    {
        imageSource = font;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PathGeometry4 ClipPath
    {
        get { return clipPath; }
        set { clipPath = value; }
    }

    public System.Numerics.Matrix3x2 GetTransform()
    {
        return transform;
    }

    public DrawingContext3 GetTarget()
    {
        return target;
    }

    public PathGeometry4.PathBuilder2 GetPathBuilder()
    {
        // Created on first use and set back to null by CommitBuilder, so segments added after a
        // commit start a new path.
        return pathBuilder ??= new PathGeometry4().afsg();
    }

    public void MultiplyTransform(System.Numerics.Matrix3x2 matrix)
    {
        // An identity matrix would leave the transform unchanged, so no delta is sent to the
        // target.
        if (matrix.IsIdentity)
            return;
        var combined = transform;
        MatrixExtensions.MultiplyBy(ref combined, in matrix);
        // SetTransform, not a direct assignment, so the target receives the delta between the old
        // and the combined matrix.
        SetTransform(combined);
    }

    public void PrependTransform2(System.Numerics.Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)
            return;
        // Here the matrix itself goes to the target, matching what is prepended to the local copy.
        MatrixExtensions.PrependTransform(ref transform, in matrix);
        GetTarget().PrependTransform(matrix);
    }

    public void ResetTransform()
    {
        if (transform == System.Numerics.Matrix3x2.Identity)
            return;
        // The inverse of the current transform is prepended on the target to cancel it, bringing
        // the target back to what it had before any transform was set.
        var inverse = transform;
        MatrixExtensions.Invert(ref inverse);
        transform = System.Numerics.Matrix3x2.Identity;
        GetTarget().PrependTransform(inverse);
    }

    public void SetTransform(System.Numerics.Matrix3x2 matrix)
    {
        // Exact component equality; an equal matrix sends nothing to the target.
        if (matrix == transform)
            return;
        // The delta is the inverse of the old transform combined with the new matrix, so the
        // target moves from old to new without first being reset.
        var delta = transform;
        MatrixExtensions.Invert(ref delta);
        MatrixExtensions.PrependTransform(ref delta, in matrix);
        transform = matrix;
        GetTarget().PrependTransform(delta);
    }

    public void CommitBuilder()
    {
        // Without a builder the current path is kept as it is, for example a path selected by
        // AddResource, but the brush and pen below are still moved.
        if (pathBuilder != null)
            CurrentPath = pathBuilder.__nf28eb370c7df9fabe4d34c9d();
        // The pending fill brush and clip pen become the drawing brush and outline pen and are
        // then cleared, so they apply to one committed path only.
        SetPrimaryBrush(GetFillBrush());
        SetFillBrush(default(Brush4));
        SetOutlinePen(GetClipPen());
        SetClipPen(default(Stroke));
        pathBuilder = null;
    }

    public void Flush()
    {
        CommitBuilder();
        // A null path yields null, which is not equal to false, so nothing is drawn. A path is
        // drawn only when afrw returns false.
        if (CurrentPath?.afrw() == false)
        {
            var brush = GetPrimaryBrush();
            // Skips drawing when the brush reports jep and the outline pen is invisible, since
            // there would be nothing to see.
            if (!(brush.jep() && GetOutlinePen().IsInvisible()))
            {
                var path = CurrentPath;
                // One common flag lets the whole path be drawn in a single call; mixed flags split
                // it into runs. For flags true, true, false, true this gives three draws: two
                // figures, then one, then one.
                var fillFlag = GetCommonFillFlag(path);
                if (fillFlag != null)
                    DrawFigures(path, fillFlag.Value);
                else
                    foreach (var (part, partFlag) in SplitByFillFlag(path))
                        DrawFigures(part, partFlag);
            }
        }

        // After a flush the path, pen and brush are back to defaults; CommitBuilder has already
        // cleared the pending fill brush and clip pen.
        CurrentPath = null;
        SetOutlinePen(default(Stroke));
        SetPrimaryBrush(default(Brush4));
    }

    private void DrawFigures(PathGeometry4 path, bool filled)
    {
        // Figures whose flag is false are drawn with Brush4.jei in place of the primary brush,
        // using the same outline pen.
        var brush = filled ? GetPrimaryBrush() : Brush4.jei;
        GetTarget().DrawPath(brush, GetOutlinePen(), path);
    }

    /// <summary>
    /// Returns the aftn value shared by every figure, or null when the figures disagree or the path
    /// has no figures. A null result sends Flush to SplitByFillFlag.
    /// </summary>
    private static bool? GetCommonFillFlag(PathGeometry4 path)
    {
        bool? result = null;
        using (var enumerator = path.afsh())
            while (enumerator.MoveNext())
            {
                var segment = enumerator.Current;
                if (segment.afyo() != PathGeometry4.SegmentKind.Figure)
                    continue;
                var figure = (PathGeometry4.PathFigure)segment;
                if (result != null)
                {
                    if (result.Value == figure.aftn())
                        continue;
                    result = null;
                    break;
                }

                result = figure.aftn();
            }

        return result;
    }

    /// <summary>
    /// Cuts the path into consecutive runs of figures with the same aftn value. Non-figure segments
    /// join the run of the figure before them, and any that come before the first figure are
    /// dropped. A path with no figures yields nothing.
    /// </summary>
    private System.Collections.Generic.IEnumerable<(PathGeometry4, bool)> SplitByFillFlag(PathGeometry4 path)
    {
        PathGeometry4.PathBuilder2 builder = null;
        var flag = false;
        using var enumerator = path.afsh();
        while (enumerator.MoveNext())
        {
            var segment = enumerator.Current;
            if (segment.afyo() != PathGeometry4.SegmentKind.Figure)
            {
                builder?.afvm(segment);
                continue;
            }

            var figure = (PathGeometry4.PathFigure)segment;
            // A figure whose flag differs ends the current run, which is yielded before a new
            // builder is started for this figure.
            if (builder != null && flag != figure.aftn())
            {
                yield return (builder.__nf28eb370c7df9fabe4d34c9d(), flag);
                builder = null;
            }

            if (builder == null)
            {
                builder = new PathGeometry4().afsg();
                flag = figure.aftn();
            }

            builder?.afvm(segment);
        }

        if (builder != null)
            yield return (builder.__nf28eb370c7df9fabe4d34c9d(), flag);
    }

    public void SetResource<
        T
    >(
        uint key,
        T value
    )
    {
        // Stores any value and replaces an earlier entry with the same key; nothing is selected
        // until AddResource is called.
        resources[key] = value;
    }

    public void RemoveResource(uint key)
    {
        // The pending path is drawn first with the current selections, even when the key is
        // unknown.
        Flush();
        if (!resources.TryGetValue(key, out object value))
            return;
        resources.Remove(key);
        if (value is Brush4)
        {
            // The fill brush is cleared only if this key is the one last selected. If key 5 is
            // selected and brush key 7 is removed, the fill brush stays.
            if (key == fillBrushKey)
                SetFillBrush(default(Brush4));
        }
        else if (value is Stroke)
        {
            if (key == clipPenKey)
                SetClipPen(default(Stroke));
        }
        else if (value is TextFont)
        {
            if (key == imageSourceKey)
                SetImageSource(null);
        }
        else if (value is PathGeometry4)
        {
            if (key == pathKey)
                CurrentPath = null;
        }
    }

    public void AddResource(uint key)
    {
        // Unknown keys and values of other types are ignored.
        if (!resources.TryGetValue(key, out object value))
            return;
        switch (value)
        {
            case Brush4 brush:
                fillBrushKey = key;
                SetFillBrush(brush);
                return;
            case Stroke pen:
                clipPenKey = key;
                SetClipPen(pen);
                return;
            case TextFont font:
                imageSourceKey = key;
                SetImageSource(font);
                return;
            case PathGeometry4 path:
                pathKey = key;
                CurrentPath = path;
                return;
            case RecordBase record:
                recordKey = key;
                // A record is not selected into a slot; the state is handed to the record's
                // __nea8dcac322bcebc51ac1b747 method.
                record.__nea8dcac322bcebc51ac1b747(this);
                break;
        }
    }

    public void PushState()
    {
        // A shallow copy: the transform struct is copied, but builder, path, brushes and the
        // shared lists are the same objects as in the live state.
        var value = (RenderState4)MemberwiseClone();
        savedStates.Add(value);
    }

    public void PopState(int offset)
    {
        // The offset counts from the end of the list, so with three saved states, offset -1
        // restores index 2. An index outside the list makes the List indexer throw.
        var index = savedStates.Count + offset;
        var copy = savedStates[index];
        savedStates.RemoveAt(index);
        // Resources, their selected keys and Tag are not restored. The transform is assigned
        // directly, without a delta to the target.
        transform = copy.transform;
        pathBuilder = copy.pathBuilder;
        stateFlag = copy.stateFlag;
        CurrentPath = copy.CurrentPath;
        SetPrimaryBrush(copy.GetPrimaryBrush());
        SetOutlinePen(copy.GetOutlinePen());
        SetFillBrush(copy.GetFillBrush());
        SetStrokeBrush(copy.GetStrokeBrush());
        SetClipPen(copy.GetClipPen());
        SetImageSource(copy.GetImageSource());
        // A clip set since the snapshot was taken is popped from the target before the saved clip
        // path is restored.
        if (ClipPath != null && copy.ClipPath == null)
            GetTarget().Pop();
        ClipPath = copy.ClipPath;
    }

    public void Dispose()
    {
        // Only one Pop is issued, for the current clip.
        if (ClipPath == null)
            return;
        GetTarget().Pop();
    }
}
