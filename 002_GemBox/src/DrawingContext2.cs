/*
 * Keeps the graphics state used to draw onto a DrawingContext3 canvas: fill and stroke settings, a
 * font, clip and mask state, a table of indexed resources and a stack of saved states. Drawing
 * commands collect in a path builder, and DrawCurrentPath turns that builder into CurrentPath and
 * sends it to the canvas, splitting it when closed and open figures are mixed. Three matrices
 * follow what the canvas holds: a page transform derived from the page size, the rectangle set by
 * Translate and Scale, and a unit scale; a user-space matrix; and an accumulated matrix of
 * everything prepended. The page transform is pushed lazily on the first access through GetCanvas,
 * a path builder or Save, and it is undone whenever Translate or Scale changes the rectangle.
 */
#nullable enable

using System;
using System.Collections.Generic;

internal sealed class DrawingContext2 : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Document3 file;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingContext3 context;

    /// <summary>
    /// True once the page transform has been pushed to the canvas; ResetPageTransform clears it so
    /// that the next canvas access rebuilds the transform from the rectangle.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool applied;

    /// <summary>
    /// Page bounds at the origin, built from the absolute page dimensions; the page transform maps
    /// the rectangle onto these bounds.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect original;
    /// <summary>
    /// Rectangle set piecewise by Translate (X and Y) and Scale (width and height).
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect cropped;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float scale;
    /// <summary>
    /// Collects path commands until CommitPath turns them into CurrentPath; null while no path is
    /// in progress.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4.PathBuilder2? deferredPath;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool deferredPathWithEvenOddFillMode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint deferredFillPatternIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint deferredStrokePatternIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint deferredTypefaceIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FontResolver2 resources;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4? recorder;
    /// <summary>
    /// The fill and style captured by CommitPath for the path about to be drawn, kept apart from
    /// the current fill paint and stroke style.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 fillPattern;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stroke strokePattern;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stroke pendingApply;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextFont? typeface;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ClipState defaultFillPattern;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private MaskState defaultStrokePattern;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4? graphicsStateParametersRecorder;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Vector2 strokingOffsetAdvance;
    /// <summary>
    /// Page transform currently applied to the canvas, or identity when none is applied.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;
    /// <summary>
    /// Accumulates every matrix prepended to the canvas, including the corrections made by
    /// FlushLastTransform.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 originalUserSpaceTransform = System.Numerics.Matrix3x2.Identity;
    /// <summary>
    /// Matrix the canvas holds for user space; FlushLastTransform brings it back to the page
    /// transform.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 userSpaceTransform = System.Numerics.Matrix3x2.Identity;
    /// <summary>
    /// Resource slots addressed by index; a removed entry becomes null so that later indexes keep
    /// their positions.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<object?> deferredObjects = [];
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<PathGeometry4> deferredPaths = [];
    /// <summary>
    /// Saved copies pushed by Save and taken back by Restore.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<DrawingContext2> states = [];
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 defaultFillColor = Brush4.jei;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush4 defaultStrokeColor = PresetColors.ahys;

    public DrawingContext2(DrawingContext3 context, Document3 file, LayoutBudget? group = null)
    {
        this.context = context;
        this.file = file;
        // Without a layout budget, a resolver built from four nulls is used.
        resources = group?.vhv() ?? new(null, null, null, null);

        original = new(0, 0, Math.Abs(file.acvj()), Math.Abs(file.acvl()));

        PageMetrics scaleUnit = file.acvh();
        // If the metrics value is 96, scale is 0.75, and UpdateTransform multiplies every matrix
        // term by it.
        scale = 72f / scaleUnit.agzp();
    }

    public FontResolver2 GetOptions()
    {
        return resources;
    }

    /// <summary>
    /// Geometry built by CommitPath and consumed by DrawCurrentPath.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PathGeometry4? CurrentPath
    {
        get => recorder;
        set => recorder = value;
    }

    public Brush4 GetPendingFill()
    {
        return fillPattern;
    }
    public void SetPendingFill(Brush4 value)
    {
        fillPattern = value;
    }

    public Stroke GetPendingFillStyle()
    {
        return strokePattern;
    }
    public void SetPendingFillStyle(Stroke value)
    {
        strokePattern = value;
    }

    public Brush4 GetFillPaint()
    {
        return defaultFillColor;
    }
    public void SetFillPaint(Brush4 value)
    {
        defaultFillColor = value;
    }

    public Brush4 GetStrokePaint()
    {
        return defaultStrokeColor;
    }
    public void SetStrokePaint(Brush4 value)
    {
        defaultStrokeColor = value;
    }

    public Stroke GetStrokeStyle()
    {
        return pendingApply;
    }
    public void SetStrokeStyle(Stroke value)
    {
        pendingApply = value;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TextFont? CurrentText
    {
        get => typeface;
        set => typeface = value;
    }

    public TextFont GetOrCreateText()
    {
        // Scans the slots from the highest index down, so the font in the highest slot wins; with
        // no font, a default one is created and not stored in the slots.
        for (int i = deferredObjects.Count - 1; i >= 0; i--)
        {
            if (deferredObjects[i] is TextFont typeface)
                return typeface;
        }

        return CreateText(null, false, false, 0);
    }

    internal TextFont CreateText(string? family, bool bold, bool italic, double size)
    {
        // A null family falls back to a resolved default name, a zero size becomes 10, and a
        // negative size is made positive, so -12 gives 12.
        return GetOptions().GetFont(family ?? ResourceStrings.ResolveString(1898330733), bold, italic, size == 0 ? 10 : Math.Abs(size));
    }

    public ClipState GetClipState()
    {
        return defaultFillPattern;
    }
    public void SetClipState(ClipState value)
    {
        defaultFillPattern = value;
    }

    public MaskState GetMaskState()
    {
        return defaultStrokePattern;
    }
    public void SetMaskState(MaskState value)
    {
        defaultStrokePattern = value;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PathGeometry4? CurrentClip
    {
        get => graphicsStateParametersRecorder;
        set => graphicsStateParametersRecorder = value;
    }

    public System.Numerics.Vector2 GetOrigin()
    {
        return strokingOffsetAdvance;
    }
    public void SetOrigin(System.Numerics.Vector2 value)
    {
        strokingOffsetAdvance = value;
    }

    internal Document3 GetPage()
    {
        return file;
    }

    public System.Numerics.Matrix3x2 GetBaseTransform()
    {
        return originalUserSpaceTransform;
    }

    public System.Numerics.Matrix3x2 GetPageTransform()
    {
        return transform;
    }

    public System.Numerics.Matrix3x2 GetLastTransform()
    {
        return userSpaceTransform;
    }

    public DrawingContext3 GetCanvas()
    {
        // Applies a pending page transform first, so callers always draw through it.
        EnsureTransformed();
        return context;
    }

    public PathGeometry4.PathBuilder2 GetPathBuilderTransformed()
    {
        return GetPathBuilder(true);
    }

    public PathGeometry4.PathBuilder2 GetPathBuilderRaw()
    {
        return GetPathBuilder(false);
    }

    private PathGeometry4.PathBuilder2 GetPathBuilder(bool withStrokingOffsetAdvance)
    {
        // The builder is created lazily and the origin is passed only at creation, so the flag has
        // no effect once a builder exists.
        if (deferredPath is null)
        {
            deferredPath = new PathGeometry4().afsg();

            if (withStrokingOffsetAdvance)
                deferredPath = deferredPath.__nb6828f4e9d8819b461cbab4f(GetOrigin(), true, false);
        }

        // The page transform is pushed before any coordinates are added, so the path and the
        // canvas matrix agree.
        EnsureTransformed();
        return deferredPath;
    }

    private void ResetPageTransform()
    {
        // Applying the inverse undoes the page transform on the canvas and on both matrices.
        if (!transform.IsIdentity)
        {
            System.Numerics.Matrix3x2 matrix = transform;
            MatrixExtensions.Invert(ref matrix);

            ApplyTransform(matrix);
            transform = System.Numerics.Matrix3x2.Identity;
        }

        // Clearing the flag makes the next canvas access recompute the page transform from the
        // updated rectangle.
        applied = false;
    }

    public void Translate(float x, float y)
    {
        ResetPageTransform();
        // Only the position changes here; the size set by Scale is kept.
        cropped.SetX(x);
        cropped.SetY(y);
    }

    public void Scale(float width, float height)
    {
        ResetPageTransform();
        cropped.SetWidth(width);
        cropped.SetHeight(height);
    }

    public void Transform(System.Numerics.Matrix3x2 value)
    {
        if (value.IsIdentity)
            return;

        // The value is combined with the current user-space matrix, and the result goes through
        // SetTransform, which first returns to the page transform.
        System.Numerics.Matrix3x2 temp = userSpaceTransform;
        MatrixExtensions.MultiplyBy(ref temp, in value);
        SetTransform(temp);
    }

    public void ApplyTransform(System.Numerics.Matrix3x2 value)
    {
        if (value.IsIdentity)
            return;

        // Both matrices receive the value before the canvas does; GetCanvas may push a pending
        // page transform in between.
        MatrixExtensions.PrependTransform(ref originalUserSpaceTransform, in value);
        MatrixExtensions.PrependTransform(ref userSpaceTransform, in value);

        GetCanvas().PrependTransform(value);
    }

    public void FlushLastTransform()
    {
        // There is nothing to undo when user space already equals the page transform.
        if (userSpaceTransform == transform)
            return;

        // Set temp := matrix.
        System.Numerics.Matrix3x2 temp = userSpaceTransform;

        MatrixExtensions.Invert(ref temp);

        // The inverse of user space combined with the page transform is the correction that,
        // prepended to the canvas, leaves the canvas holding the page transform again.
        MatrixExtensions.PrependTransform(ref temp, in transform);

        MatrixExtensions.PrependTransform(ref originalUserSpaceTransform, in temp);

        GetCanvas().PrependTransform(temp);
        userSpaceTransform = transform;
    }

    public void SetTransform(System.Numerics.Matrix3x2 value)
    {
        // Flushing first makes the new value replace the user-space matrix instead of stacking on
        // top of it.
        FlushLastTransform();
        ApplyTransform(value);
    }

    public void EnsureTransformed()
    {
        if (applied)
            return;

        applied = true;
        UpdateTransform();
    }

    private void UpdateTransform()
    {
        // Each factor maps the rectangle's size onto the page size, and is 1 when that side of the
        // rectangle is zero. Example: a page 600 wide, a rectangle 300 wide at X 10 and a scale of
        // 0.75 give scaleX 2 and translateX 0 - 10 * 2 = -20, so the matrix holds 1.5 and -15.
        float scaleX = cropped.GetWidth() == 0 ? 1 : (float)(original.GetWidth() / cropped.GetWidth());
        float scaleY = cropped.GetHeight() == 0 ? 1 : (float)(original.GetHeight() / cropped.GetHeight());
        float translateX = (float)(original.GetX() - cropped.GetX() * scaleX);
        float translateY = (float)(original.GetY() - cropped.GetY() * scaleY);
        transform = new System.Numerics.Matrix3x2(scaleX * scale, 0, 0, scaleY * scale, translateX * scale, translateY * scale);

        // An identity result needs no change to the canvas.
        if (transform.IsIdentity)
            return;

        ApplyTransform(transform);
    }

    public void CommitPath()
    {
        // Without a builder, an existing CurrentPath is kept and only the pending fill and style
        // are refreshed.
        if (deferredPath is not null)
            CurrentPath = deferredPath?.__nf28eb370c7df9fabe4d34c9d();

        SetPendingFill(GetFillPaint());
        SetPendingFillStyle(GetStrokeStyle());

        deferredPath = null;
    }

    public void DrawCurrentPath()
    {
        CommitPath();

        // Drawing happens only when a current path exists and its afrw check is false, and then
        // only if the pending fill's jep check fails or the pending style is visible.
        if (CurrentPath?.afrw() == false)
        {
            Brush4 fillPattern = this.GetPendingFill();
            Stroke strokePattern = this.GetPendingFillStyle();
            if (!fillPattern.jep() || !strokePattern.IsInvisible())
            {
                PathGeometry4 graphicsParametersRecorder = CurrentPath!;
                // When all figures share one closed state, the whole path is drawn once; otherwise
                // it is cut into runs of equal closed state.
                bool? isClosedHomogeneous = GetClosedState(graphicsParametersRecorder);
                if (isClosedHomogeneous is not null)
                {
                    DrawPath(graphicsParametersRecorder, isClosedHomogeneous.GetValueOrDefault());
                }
                else
                {
                    foreach (var item in SplitByClosedState(graphicsParametersRecorder))
                    {
                        var (parameters, closed) = item;
                        DrawPath(parameters, closed);
                    }
                }
            }
        }

        // The path and the pending settings are cleared whether or not anything was drawn.
        CurrentPath = null;

        this.SetPendingFillStyle(default);
        this.SetPendingFill(default);
    }

    private void DrawPath(PathGeometry4 graphicsParametersRecorder, bool graphicsParametersRecorderClosed)
    {
        // Open figures use Brush4.jei in place of the pending fill; the stroke style is the same
        // in both cases.
        Brush4 fillPattern = graphicsParametersRecorderClosed ? this.GetPendingFill() : Brush4.jei;
        DrawingContext3 context = GetCanvas();
        context.DrawPath(fillPattern, GetPendingFillStyle(), graphicsParametersRecorder);
    }

    /// <returns>The closed state shared by all figures, or null when the figures differ.</returns>
    private static bool? GetClosedState(PathGeometry4 graphicsParametersRecorder)
    {
        // A path with no figure segments also gives null, which sends it to SplitByClosedState,
        // where it yields nothing.
        bool? isClosedHomogeneous = null;
        using (PathGeometry4.FigureEnumerator enumerator = graphicsParametersRecorder.afsh())
        {
            while (enumerator.MoveNext())
            {
                PathGeometry4.PathSegment op = enumerator.Current;
                if (op.afyo() == PathGeometry4.SegmentKind.Figure)
                {
                    PathGeometry4.PathFigure begin = (PathGeometry4.PathFigure)op;

                    if (isClosedHomogeneous is not null)
                    {
                        if (isClosedHomogeneous == begin.aftn())
                            continue;

                        isClosedHomogeneous = null;
                        break;
                    }

                    isClosedHomogeneous = begin.aftn();
                }
            }
        }

        return isClosedHomogeneous;
    }

    /// <summary>
    /// Groups consecutive figures that share a closed state into new geometries, yielding each run
    /// when the state changes and the last run at the end. For figures closed, closed, open this
    /// gives two parts: the first two as closed and the third as open. Segments before the first
    /// figure are dropped because no builder exists yet.
    /// </summary>
    private IEnumerable<(PathGeometry4, bool)> SplitByClosedState(PathGeometry4 graphicsParametersRecorder)
    {
        PathGeometry4.PathBuilder2? splittedGraphicsParametersRecorder = null;
        bool splittedClosed = false;
        using (PathGeometry4.FigureEnumerator enumerator = graphicsParametersRecorder.afsh())
        {
            while (enumerator.MoveNext())
            {
                PathGeometry4.PathSegment op = enumerator.Current;
                if (op.afyo() == PathGeometry4.SegmentKind.Figure)
                {
                    var begin = (PathGeometry4.PathFigure)op;

                    if (splittedGraphicsParametersRecorder is not null && splittedClosed != begin.aftn())
                    {
                        yield return (splittedGraphicsParametersRecorder.__nf28eb370c7df9fabe4d34c9d(), splittedClosed);
                        splittedGraphicsParametersRecorder = null;
                    }

                    if (splittedGraphicsParametersRecorder is null)
                    {
                        splittedGraphicsParametersRecorder = new PathGeometry4().afsg();
                        splittedClosed = begin.aftn();
                    }
                }

                splittedGraphicsParametersRecorder?.afvm(op);
            }
        }

        if (splittedGraphicsParametersRecorder is not null)
        {
            yield return (splittedGraphicsParametersRecorder.__nf28eb370c7df9fabe4d34c9d(), splittedClosed);
        }
    }

    public void AddResource<T>(T value)
    {
        // The first free slot is reused, so after index 1 is removed from three slots the next
        // resource lands at index 1.
        for (int i = 0; i < deferredObjects.Count; i++)
        {
            if (deferredObjects[i] is null)
            {
                deferredObjects[i] = value;
                return;
            }
        }

        deferredObjects.Add(value);
    }

    public void RemoveResource(uint index)
    {
        // The pending path is drawn first, so it uses the state from before the removal.
        DrawCurrentPath();

        if (deferredObjects.Count <= index)
            return;

        object? obj = deferredObjects[(int)index];
        // The slot is set to null, not removed, so the other indexes stay valid.
        deferredObjects[(int)index] = null;

        switch (obj)
        {
            // State is reset only when the removed slot is the one last selected for its kind; the
            // Stroke case resets the stroke style.
            case Brush4:
                if (index == deferredFillPatternIndex)
                    SetFillPaint(default);
                break;
            case Stroke:
                if (index == deferredStrokePatternIndex)
                    SetStrokeStyle(default);
                break;
            case TextFont:
                if (index == deferredTypefaceIndex)
                    CurrentText = null;
                break;
        }
    }

    public void TrackResource(uint index)
    {
        DrawCurrentPath();

        // An index with the high bit (2147483648) set is ignored, as is one past the end; a null
        // slot or an unrecognised type changes nothing.
        if ((index & uint.MaxValue / 2 + 1) is not 0)
            return;

        if (deferredObjects.Count <= index)
            return;

        // The slot's type decides which state it sets, and the index is remembered for
        // RemoveResource.
        switch (deferredObjects[(int)index])
        {
            case Brush4 fillPattern:
                deferredFillPatternIndex = index;
                SetFillPaint(fillPattern);
                break;
            case Stroke strokePattern:
                deferredStrokePatternIndex = index;
                SetStrokeStyle(strokePattern);
                break;
            case TextFont typeface:
                deferredTypefaceIndex = index;
                CurrentText = typeface;
                break;
            default:
                break;
        }
    }

    public void Save()
    {
        // The page transform is applied before copying, so the saved state records it as applied.
        EnsureTransformed();
        // MemberwiseClone is shallow: the clone shares the resource slots, the saved-state list
        // and the reference-typed values with this instance.
        DrawingContext2 clone = (DrawingContext2)MemberwiseClone();
        states.Add(clone);
    }

    public void Restore(int offset)
    {
        // The offset counts back from the end: with three saved states, -1 takes index 2, the
        // latest.
        int index = states.Count + offset;
        DrawingContext2 clone = states[index];
        states.RemoveAt(index);

        applied = clone.applied;

        // Going through SetTransform updates the canvas as well as the field.
        if (userSpaceTransform != clone.userSpaceTransform)
            SetTransform(clone.userSpaceTransform);

        // Taken after the flush, which must start from the page transform the canvas holds now.
        transform = clone.transform;

        cropped = clone.cropped;

        scale = clone.scale;

        deferredPath = clone.deferredPath;
        deferredPathWithEvenOddFillMode = clone.deferredPathWithEvenOddFillMode;
        recorder = clone.recorder;

        SetPendingFill(clone.GetPendingFill());
        SetPendingFillStyle(clone.GetPendingFillStyle());
        SetFillPaint(clone.GetFillPaint());
        SetStrokePaint(clone.GetStrokePaint());
        SetStrokeStyle(clone.GetStrokeStyle());

        typeface = clone.typeface;

        SetClipState(clone.GetClipState());
        SetMaskState(clone.GetMaskState());

        // A clip that is present now but absent in the saved state means one canvas state must be
        // popped.
        if (this.graphicsStateParametersRecorder is not null && clone.graphicsStateParametersRecorder is null)
            GetCanvas().Pop();

        // The origin, the resource slots and their selected indexes are not rolled back by
        // Restore.
        this.graphicsStateParametersRecorder = clone.graphicsStateParametersRecorder;
    }

    public void Dispose()
    {
        // Any pending path is drawn before the canvas state of an active clip is popped.
        DrawCurrentPath();

        if (this.graphicsStateParametersRecorder is not null)
            GetCanvas().Pop();
    }
}
