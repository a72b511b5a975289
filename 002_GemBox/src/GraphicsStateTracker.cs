/*
 * Tracks drawing state while numbered drawing commands are replayed onto a DrawingContext3. The
 * state covers brushes, strokes and fonts picked by object id or by a high-bit stock id, the path
 * being built, the clip path, and a mapping from a source rectangle to a target rectangle that
 * sits under a world transform. Drawing code reaches the canvas through GetCanvas or GetPath,
 * which apply that mapping lazily; shapes gather in PendingShape and FlushPendingShape draws them.
 * SaveState and RestoreState snapshot and restore the tracker, and Dispose pops every canvas layer
 * it pushed. A small operator class writes and checks the PDF line-width operator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

#nullable disable warnings
internal sealed class GraphicsStateTracker : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CommandSink host;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DrawingContext3 canvas;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool transformApplied;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int extraLayerCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 pendingTransform = Matrix3x2.Identity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 committedTransform = Matrix3x2.Identity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 currentTransform = Matrix3x2.Identity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 clipTransform = Matrix3x2.Identity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect sourceRect;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect targetRect;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<uint, object> objects = new Dictionary<uint, object>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<uint, (float, float)> objectSizes = new Dictionary<uint, (float, float)>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathGeometry4.PathBuilder2 pathBuilder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stack<GraphicsStateTracker> savedStates = new Stack<GraphicsStateTracker>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint fillObjectId, strokeObjectId, textObjectId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RenderState4 pageLayer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly LayoutBudget resourceProvider;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontResolver2 fontResolver;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathGeometry4 pendingShape;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Brush4 fillStyle = Brush4.jei;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Brush4 strokeStyle = PresetColors.ahys;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stroke strokeProps;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextFont textStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextAlignFlags maskStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MapMode shadingStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathGeometry4 clipPath;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 currentPoint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool pathOpen;

    /// <summary>
    /// Pushes one canvas layer, which Dispose pops. The target rectangle starts at the host's
    /// bounds, but the source rectangle starts at zero size, so the mapping stays identity until
    /// SetSourceSize is called.
    /// </summary>
    public GraphicsStateTracker(DrawingContext3 canvas, CommandSink host, LayoutBudget resourceProvider = null)
    {
        this.canvas = canvas;
        this.host = host;
        this.resourceProvider = resourceProvider;
        fontResolver = resourceProvider?.vhv() ?? new FontResolver2(null, null, null, null);
        IntRect bounds = host.aonj().pws();
        targetRect = new PreciseRect(0, 0, bounds.Width(), bounds.Height());
        this.canvas.Push();
    }

    /// <summary>
    /// Creates the page layer on first use and returns the same instance afterwards. Dispose
    /// disposes it.
    /// </summary>
    public RenderState4 GetPageLayer()
    {
        if (pageLayer is null)
        {
            return pageLayer = new RenderState4(canvas, ResourceProvider);
        }
        return pageLayer;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public LayoutBudget ResourceProvider => resourceProvider;

    public FontResolver2 GetDefaultStyle() { return fontResolver; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PathGeometry4 PendingShape
    {
        get => pendingShape;
        set { pendingShape = value; }
    }

    public Brush4 GetFillStyle() { return fillStyle; }
    public void SetFillStyle(Brush4 value) { fillStyle = value; }
    public Brush4 GetStrokeStyle() { return strokeStyle; }
    public void SetStrokeStyle(Brush4 value) { strokeStyle = value; }
    public Stroke GetStrokeProps() { return strokeProps; }
    public void SetStrokeProps(Stroke value) { strokeProps = value; }
    public TextFont GetTextStyle() { return textStyle; }
    public void SetTextStyle(TextFont value) { textStyle = value; }
    public TextAlignFlags GetMaskStyle() { return maskStyle; }
    public void SetMaskStyle(TextAlignFlags value) { maskStyle = value; }
    public MapMode GetShadingStyle() { return shadingStyle; }
    public void SetShadingStyle(MapMode value) { shadingStyle = value; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PathGeometry4 ClipPath
    {
        get => clipPath;
        set { clipPath = value; }
    }

    public Vector2 GetCurrentPoint() { return currentPoint; }
    public void SetCurrentPoint(Vector2 value) { currentPoint = value; }
    public bool IsPathOpen() { return pathOpen; }
    public void SetPathOpen(bool value) { pathOpen = value; }
    internal CommandSink GetHost() { return host; }
    public Matrix3x2 GetCommittedTransform() { return committedTransform; }
    public Matrix3x2 GetPendingTransform() { return pendingTransform; }
    public Matrix3x2 GetCurrentTransform() { return currentTransform; }

    /// <summary>
    /// Applies the source-to-target mapping before handing out the canvas, so every drawing call
    /// made through this method sees the mapping.
    /// </summary>
    public DrawingContext3 GetCanvas()
    {
        EnsureTransformApplied();
        return canvas;
    }

    public PathGeometry4.PathBuilder2 GetPathAtPoint() { return GetOrCreatePath(true); }
    public PathGeometry4.PathBuilder2 GetPath() { return GetOrCreatePath(false); }

    /// <summary>
    /// Creates the path builder only when none exists, and marks the path open at that point. If
    /// startAtCurrentPoint is true, the new figure begins at the current point. Later calls return
    /// the same builder until ClosePath clears it.
    /// </summary>
    private PathGeometry4.PathBuilder2 GetOrCreatePath(bool startAtCurrentPoint)
    {
        if (pathBuilder is null)
        {
            OpenPath();
            pathBuilder = new PathGeometry4().afsg();
            if (startAtCurrentPoint)
            {
                pathBuilder = pathBuilder.__nb6828f4e9d8819b461cbab4f(GetCurrentPoint(), true, false);
            }
        }
        EnsureTransformApplied();
        return pathBuilder;
    }

    /// <summary>
    /// The arguments are evaluated left to right, so the flush flag is read before GetPath opens a
    /// path. Only a scope begun while no path was open flushes on dispose; a scope begun inside an
    /// open path leaves its geometry to accumulate.
    /// </summary>
    public PathScope BeginPathScope() { return new PathScope(this, !IsPathOpen(), GetPath()); }

    /// <summary>
    /// Commits the inverse of the mapping so the canvas, committed and current transforms go back
    /// to their unmapped state. transformApplied is cleared only after that commit, so the
    /// GetCanvas call inside CommitTransform does not reapply the mapping first.
    /// </summary>
    private void UndoPendingTransform()
    {
        if (!pendingTransform.IsIdentity)
        {
            Matrix3x2 inverse = pendingTransform;
            MatrixExtensions.Invert(ref inverse);
            CommitTransform(inverse);
            pendingTransform = Matrix3x2.Identity;
        }
        transformApplied = false;
    }

    public void SetSourceOrigin(float x, float y) { UndoPendingTransform(); sourceRect.SetX(x); sourceRect.SetY(y); }
    public void SetSourceSize(float width, float height) { UndoPendingTransform(); sourceRect.SetWidth(width); sourceRect.SetHeight(height); }
    public void SetTargetOrigin(float x, float y) { UndoPendingTransform(); targetRect.SetX(x); targetRect.SetY(y); }
    public void SetTargetSize(float width, float height) { UndoPendingTransform(); targetRect.SetWidth(width); targetRect.SetHeight(height); }

    /// <summary>
    /// Returns at once for identity. Otherwise it combines the given matrix with the current
    /// transform and routes the result through SetCurrentTransform, so the canvas receives only the
    /// difference.
    /// </summary>
    public void ApplyTransform(Matrix3x2 transform)
    {
        if (transform.IsIdentity) { return; }
        Matrix3x2 combined = currentTransform;
        MatrixExtensions.MultiplyBy(ref combined, in transform);
        SetCurrentTransform(combined);
    }

    /// <summary>
    /// Prepends the matrix to the committed transform, the current transform and the canvas alike,
    /// which keeps all three in step.
    /// </summary>
    public void CommitTransform(Matrix3x2 transform)
    {
        if (transform.IsIdentity) { return; }
        MatrixExtensions.PrependTransform(ref committedTransform, in transform);
        MatrixExtensions.PrependTransform(ref currentTransform, in transform);
        GetCanvas().PrependTransform(transform);
    }

    /// <summary>
    /// Builds a delta from the inverse of the current transform and the pending mapping, then
    /// pushes it onto the canvas. This removes the world transform and leaves only the mapping.
    /// Nothing happens when the current transform already equals the mapping.
    /// </summary>
    public void ResetCurrentTransform()
    {
        if (currentTransform == pendingTransform) { return; }
        Matrix3x2 delta = currentTransform;
        MatrixExtensions.Invert(ref delta);
        MatrixExtensions.PrependTransform(ref delta, in pendingTransform);
        MatrixExtensions.PrependTransform(ref committedTransform, in delta);
        GetCanvas().PrependTransform(delta);
        currentTransform = pendingTransform;
    }

    /// <summary>
    /// The new transform is taken as relative to the pending mapping. The delta removes the current
    /// transform and adds the mapping plus the new transform, and only that delta reaches the
    /// canvas. The current transform then becomes the mapping combined with the argument. An
    /// identity delta returns without touching anything.
    /// </summary>
    public void SetCurrentTransform(Matrix3x2 transform)
    {
        if (committedTransform == transform) { return; }
        Matrix3x2 delta = currentTransform;
        MatrixExtensions.Invert(ref delta);
        MatrixExtensions.PrependTransform(ref delta, in pendingTransform);
        MatrixExtensions.PrependTransform(ref delta, in transform);
        if (delta.IsIdentity) { return; }
        MatrixExtensions.PrependTransform(ref committedTransform, in delta);
        GetCanvas().PrependTransform(delta);
        currentTransform = pendingTransform;
        MatrixExtensions.PrependTransform(ref currentTransform, in transform);
    }

    /// <summary>
    /// The flag is set before ApplyPendingTransform runs. That method calls GetCanvas, which calls
    /// back into this method, and the early return stops the recursion.
    /// </summary>
    public void EnsureTransformApplied()
    {
        if (transformApplied) { return; }
        transformApplied = true;
        ApplyPendingTransform();
    }

    private void ApplyPendingTransform()
    {
        // A zero source width or height counts as scale 1. For example, source origin (10,0) with
        // size (100,50) and target origin (0,0) with size (200,100) give scale 2 on both axes and
        // offsetX = 0 - 10*2 = -20, so x = 10 maps to 0.
        float scaleX = sourceRect.GetWidth() == 0d ? 1f : (float)(targetRect.GetWidth() / sourceRect.GetWidth());
        float scaleY = sourceRect.GetHeight() == 0d ? 1f : (float)(targetRect.GetHeight() / sourceRect.GetHeight());
        float offsetX = (float)(targetRect.GetX() - sourceRect.GetX() * scaleX);
        float offsetY = (float)(targetRect.GetY() - sourceRect.GetY() * scaleY);
        // Numerics matrices act on row vectors, so a point is scaled first and then translated. An
        // identity result pushes no layer.
        pendingTransform = Matrix3x2.CreateScale(scaleX, scaleY) * Matrix3x2.CreateTranslation(offsetX, offsetY);
        if (pendingTransform.IsIdentity) { return; }
        extraLayerCount++;
        currentTransform = pendingTransform;
        GetCanvas().PrependTransform(pendingTransform);
        GetCanvas().Push();
    }

    public void OpenPath() { SetPathOpen(true); }

    /// <summary>
    /// Turns the builder into PendingShape, replacing any earlier pending shape, and leaves the
    /// tracker with no open path.
    /// </summary>
    public void ClosePath()
    {
        if (pathBuilder is not null)
        {
            PendingShape = pathBuilder?.__nf28eb370c7df9fabe4d34c9d();
        }
        pathBuilder = null;
        SetPathOpen(false);
    }

    /// <summary>
    /// Closes the path, then draws PendingShape only when afrw() is false, its bounds are non-zero
    /// in width or height, and either the fill fails jep() or the stroke is visible. A bounds of
    /// zero width but positive height, such as a vertical line, is still drawn. PendingShape is
    /// cleared in every case.
    /// </summary>
    public void FlushPendingShape()
    {
        ClosePath();
        if (PendingShape?.afrw() is false)
        {
            if (PendingShape.afsm().GetWidth() > 0 || PendingShape.afsm().GetHeight() > 0)
            {
                var fill = GetFillStyle();
                if (!fill.jep() || !GetStrokeProps().IsInvisible())
                {
                    PathGeometry4 shape = PendingShape;
                    bool? filled;
                    // When every figure shares one aftn() value, the shape is drawn in a single
                    // call. Otherwise it is drawn run by run, each run with its own fill choice.
                    if ((filled = GetCommonFigureMode(shape)).HasValue)
                    {
                        DrawShape(shape, filled.Value);
                    }
                    else
                    {
                        foreach (var (part, partFilled) in SplitByFillMode(shape))
                        {
                            DrawShape(part, partFilled);
                        }
                    }
                }
            }
        }
        PendingShape = null;
    }

    private void DrawShape(PathGeometry4 shape, bool filled)
    {
        // Figures whose aftn() is false are drawn with Brush4.jei in place of the fill style,
        // while the stroke stays the same.
        Brush4 brush = filled ? GetFillStyle() : Brush4.jei;
        GetCanvas().DrawPath(brush, GetStrokeProps(), shape);
    }

    /// <summary>
    /// Returns the aftn() value shared by every figure, or null at the first disagreement. It also
    /// returns null when the shape has no figures, in which case SplitByFillMode yields nothing to
    /// draw.
    /// </summary>
    private static bool? GetCommonFigureMode(PathGeometry4 shape)
    {
        bool? mode = default;
        using (var enumerator = shape.afsh())
        {
            while (enumerator.MoveNext())
            {
                PathGeometry4.PathSegment segment;
                if ((segment = enumerator.Current).afyo() == PathGeometry4.SegmentKind.Figure)
                {
                    PathGeometry4.PathFigure figure = (PathGeometry4.PathFigure)segment;
                    if (mode.HasValue)
                    {
                        if (mode.Value == figure.aftn())
                        {
                            continue;
                        }
                        mode = null;
                        break;
                    }
                    mode = figure.aftn();
                }
            }
        }
        return mode;
    }

    /// <summary>
    /// Yields one geometry for each consecutive run of figures that share an aftn() value. Figures
    /// A(true), B(true), C(false), D(true) give three parts: {A,B} true, {C} false and {D} true.
    /// Segments that come before the first figure are dropped because no builder exists yet.
    /// </summary>
    private IEnumerable<(PathGeometry4, bool)> SplitByFillMode(PathGeometry4 shape)
    {
        PathGeometry4.PathBuilder2 builder = null;
        bool mode = false;
        using (var enumerator = shape.afsh())
        {
            while (enumerator.MoveNext())
            {
                PathGeometry4.PathSegment segment = enumerator.Current;
                if (segment.afyo() == PathGeometry4.SegmentKind.Figure)
                {
                    var figure = (PathGeometry4.PathFigure)segment;
                    if (builder is not null && mode != figure.aftn())
                    {
                        yield return (builder.__nf28eb370c7df9fabe4d34c9d(), mode);
                        builder = null;
                    }
                    if (builder is null)
                    {
                        builder = new PathGeometry4().afsg();
                        mode = figure.aftn();
                    }
                }
                if (builder is not null)
                {
                    builder.afvm(segment);
                }
            }
        }
        if (builder is not null)
        {
            yield return (builder.__nf28eb370c7df9fabe4d34c9d(), mode);
        }
    }

    public void SetObjectById<T>(uint id, T value) { objects[id] = value; }

    public void SetSizeById(uint id, float compatibleSize, float advancedSize) { objectSizes[id] = (compatibleSize, advancedSize); }

    /// <summary>
    /// Looks up the sizes of the currently selected text object. It returns 0 when that id has no
    /// sizes, picks the first value for GM_COMPATIBLE and the second for any other mode.
    /// </summary>
    public float GetSizeFor(GraphicsMode mode)
    {
        if (!objectSizes.TryGetValue(textObjectId, out var size)) { return 0f; }
        return mode == GraphicsMode.GM_COMPATIBLE ? size.Item1 : size.Item2;
    }

    /// <summary>
    /// Flushes first, so a pending shape is drawn with the styles in effect before the released
    /// object may clear one of them. Unknown ids are ignored.
    /// </summary>
    public void ReleaseObject(uint id)
    {
        FlushPendingShape();
        if (!objects.TryGetValue(id, out var value)) { return; }
        objects.Remove(id);
        if (value is Brush4)
        {
            if (id == fillObjectId) { SetFillStyle(default); }
        }
        else if (value is Stroke)
        {
            if (id == strokeObjectId) { SetStrokeProps(default); }
        }
        else if (value is TextFont)
        {
            if (id == textObjectId) { SetTextStyle(null); }
        }
    }

    /// <summary>
    /// A pending path is flushed before any style changes, so it keeps the styles it was built
    /// under. Ids with the high bit set are stock objects, and stock ids the switch does not handle
    /// change nothing. Other ids select a stored object by its runtime type and record the id for
    /// that slot.
    /// </summary>
    public void ApplyObject(uint id)
    {
        if (pathBuilder is not null) { FlushPendingShape(); }
        if ((id & 2147483648u) != 0)
        {
            switch ((StockObject)id)
            {
                case StockObject.WHITE_BRUSH: SetFillStyle(PresetColors.AllInk); return;
                case StockObject.LTGRAY_BRUSH: SetFillStyle(new Brush4(597d, 192d, 192d, 192d)); return;
                case StockObject.GRAY_BRUSH: SetFillStyle(new Brush4(597d, 128d, 128d, 128d)); return;
                case StockObject.DKGRAY_BRUSH: SetFillStyle(new Brush4(597d, 102d, 102d, 102d)); return;
                case StockObject.BLACK_BRUSH: SetFillStyle(PresetColors.ahys); return;
                case StockObject.NULL_BRUSH: SetFillStyle(default); return;
                // Stock pens get a hairline width taken from the current transform, so their drawn
                // width stays about one unit after scaling.
                case StockObject.WHITE_PEN: SetStrokeProps(new Stroke(PresetColors.AllInk, GetHairlineWidth(), StrokeCap.Flat, StrokeJoin.Miter, 10d, default(DashPattern))); return;
                case StockObject.BLACK_PEN: SetStrokeProps(new Stroke(PresetColors.ahys, GetHairlineWidth(), StrokeCap.Flat, StrokeJoin.Miter, 10d, default(DashPattern))); return;
                case StockObject.NULL_PEN: SetStrokeProps(default); return;
                case StockObject.DEVICE_DEFAULT_FONT:
                case StockObject.DEFAULT_GUI_FONT:
                {
                    FontSelectionBase fontSelection = FontLoader.adbs();
                    SetTextStyle(GetDefaultStyle().GetFont(fontSelection.GetSource().aodf(), false, false, 10d));
                    return;
                }
            }
            return;
        }
        if (objects.TryGetValue(id, out var value))
        {
            if (value is Brush4 brush) { fillObjectId = id; SetFillStyle(brush); }
            else if (value is Stroke stroke) { strokeObjectId = id; SetStrokeProps(stroke); }
            else if (value is TextFont font) { textObjectId = id; SetTextStyle(font); }
        }
    }

    /// <summary>
    /// Applies the mapping before the snapshot, so the saved transforms include it. MemberwiseClone
    /// is shallow: the snapshot shares the dictionaries, the saved-state stack and the path builder
    /// with this tracker.
    /// </summary>
    public void SaveState()
    {
        EnsureTransformApplied();
        GraphicsStateTracker state = (GraphicsStateTracker)MemberwiseClone();
        savedStates.Push(state);
    }

    public void RestoreState(int relativeIndex)
    {
        // With a negative relativeIndex the loop pops -relativeIndex - 1 snapshots, never emptying
        // the stack below one entry. For example, with 3 saved states and relativeIndex -2 it pops
        // one, and the Pop below returns the second most recent. An empty stack makes that Pop
        // throw.
        for (int i = savedStates.Count + relativeIndex + 1, count = savedStates.Count; i < count && savedStates.Count > 1; i++)
        {
            savedStates.Pop();
        }
        GraphicsStateTracker state = savedStates.Pop();
        sourceRect = state.sourceRect;
        targetRect = state.targetRect;
        pathBuilder = state.pathBuilder;
        fillObjectId = state.fillObjectId;
        strokeObjectId = state.strokeObjectId;
        textObjectId = state.textObjectId;
        objectSizes = state.objectSizes;
        PendingShape = state.PendingShape;
        SetFillStyle(state.GetFillStyle());
        SetStrokeStyle(state.GetStrokeStyle());
        SetStrokeProps(state.GetStrokeProps());
        SetTextStyle(state.GetTextStyle());
        SetMaskStyle(state.GetMaskStyle());
        SetShadingStyle(state.GetShadingStyle());
        // The canvas layer is rebuilt only when the committed transform differs, or when a clip is
        // set that is not the same object as the saved clip. The rebuild pops and pushes the
        // layer, then reapplies the saved transform and clip.
        if (committedTransform != state.committedTransform || ClipPath != null && !ReferenceEquals(ClipPath, state.ClipPath))
        {
            GetCanvas().Pop();
            GetCanvas().Push();
            if (!state.committedTransform.IsIdentity)
            {
                GetCanvas().PrependTransform(state.committedTransform);
            }
            if (state.ClipPath != null)
            {
                GetCanvas().IntersectClip(state.ClipPath);
            }
        }
        transformApplied = state.transformApplied;
        pendingTransform = state.pendingTransform;
        currentTransform = state.currentTransform;
        committedTransform = state.committedTransform;
        ClipPath = state.ClipPath;
        clipTransform = state.clipTransform;
    }

    /// <summary>
    /// The first clip is the pending shape itself, recorded together with the transform in effect.
    /// A later clip first brings the stored clip into today's coordinates if the transform changed,
    /// then combines the two with the given mode. Intersect mode only narrows the canvas clip
    /// further; any other mode resets the canvas and applies the combined result.
    /// </summary>
    public void ApplyClip(PathGeometry4.ClipMode mode)
    {
        if (ClipPath is null)
        {
            ClipPath = PendingShape;
            clipTransform = committedTransform;
            PendingShape = null;
            GetCanvas().IntersectClip(ClipPath);
            return;
        }
        PathGeometry4 clip = ClipPath;
        if (committedTransform != clipTransform)
        {
            var delta = committedTransform;
            MatrixExtensions.Invert(ref delta);
            MatrixExtensions.PrependTransform(ref delta, in clipTransform);
            clip = clip.afsu(delta);
        }
        clip = PathGeometry4.afsx(clip, PendingShape, mode, Matrix3x2.Identity, 0.25);
        if (mode == PathGeometry4.ClipMode.Intersect)
        {
            GetCanvas().IntersectClip(PendingShape);
        }
        else
        {
            ResetClip();
            GetCanvas().IntersectClip(clip);
        }
        ClipPath = clip;
        clipTransform = committedTransform;
        PendingShape = null;
    }

    /// <summary>
    /// Drops the canvas clip by popping and re-pushing the layer, then reapplies the committed
    /// transform that the pop removed.
    /// </summary>
    public void ResetClip()
    {
        if (ClipPath is null) { return; }
        GetCanvas().Pop();
        GetCanvas().Push();
        if (!committedTransform.IsIdentity)
        {
            GetCanvas().PrependTransform(committedTransform);
        }
        ClipPath = null;
    }

    /// <summary>
    /// Pops the constructor's layer plus one layer per extraLayerCount. GetCanvas may push and
    /// count a mapping layer before the first pop, and the loop reads the count afterwards, so that
    /// layer is popped too.
    /// </summary>
    public void Dispose()
    {
        pageLayer?.Dispose();
        GetCanvas().Pop();
        for (int i = 0; i < extraLayerCount; i++)
        {
            GetCanvas().Pop();
        }
    }

    /// <summary>
    /// Returns the reciprocal of the largest scale of the current transform. A scale of 4 gives
    /// 0.25, and a zero or negative scale falls back to 1.
    /// </summary>
    private double GetHairlineWidth()
    {
        var scale = GeometryHelpers.GetMaxScale(currentTransform);
        return scale > 0 ? (1 / scale) : 1;
    }

    /// <summary>
    /// A ref struct, so it lives only on the stack and is meant for a using block around one
    /// drawing operation.
    /// </summary>
    public ref struct PathScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly GraphicsStateTracker owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool flushOnDispose;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PathGeometry4.PathBuilder2 path;

        public PathScope(GraphicsStateTracker owner, bool flushOnDispose, PathGeometry4.PathBuilder2 path)
        {
            this.owner = owner;
            this.flushOnDispose = flushOnDispose;
            this.path = path;
        }

        public readonly PathGeometry4.PathBuilder2 GetPath() { return path; }

        /// <summary>
        /// Flushes only when the scope began with no path open, so nested operations inside an
        /// explicit path do not draw early.
        /// </summary>
        public void Dispose()
        {
            if (flushOnDispose)
            {
                owner.FlushPendingShape();
            }
        }
    }
}
#nullable restore warnings

/// <summary>
/// Describes the line-width operator as a general graphics-state operator. It writes the first
/// operand's number through the content writer and checks that the operand list holds a number.
/// </summary>
internal sealed class SetLineWidthOperator : IDocumentSource2
{
    public SetLineWidthOperator() { }

    [SpecialName]
    public PdfOperator GetMetadata() => PdfOperator.SetLineWidth;

    [SpecialName]
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.GeneralGraphicsState;

    [SpecialName]
    public int GetObjectCount() => 135;

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        // Casting the first operand to PdfNumber throws if it is some other kind of object.
        writer.__n171155581ec806516da7ccaa(((PdfNumber)operands[0]).Value);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        // Validation goes through OperatorDispatch and expects a single Number operand.
        return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number);
    }
}
