/*
 * Records drawing calls into a WPF DrawingGroup through its DrawingContext, turning the program's
 * own brushes, strokes, paths and glyph runs into WPF objects through the BrushFactory2 passed in.
 * Every transform and clip pushed is mirrored in _pushedItems. _pushCount and the _savedPushCounts
 * stack scope them so that Pop undoes only what was pushed since the matching Push. PushLayer
 * closes the current context, starts a new group and pushes the mirrored items again. Close
 * unwinds layers and items before closing the context and optionally flattening the result. The
 * nested BoundsProvider structs compute lazily cached bounds that ApplyBounds uses to adjust fills
 * and strokes before drawing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

partial class DrawingContextRecorder : DrawingContext3
{
 /// <summary>
 /// One saved _pushCount per open Push scope; Pop restores the top entry.
 /// </summary>
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stack<int> _savedPushCounts;
 /// <summary>
 /// Transforms and clips currently pushed on CurrentContext, oldest first; it must match the
 /// context's push stack one for one, since PopItem pops both together and PushLayer replays the
 /// list onto a new context.
 /// </summary>
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<Freezable> _pushedItems;
 /// <summary>
 /// Saved state of each enclosing layer, pushed by PushLayer and drained by Close through PopLayer.
 /// </summary>
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stack<LayerState> _layers;

 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly BrushFactory2 _factory;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected DrawingGroup CurrentGroup;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected DrawingContext CurrentContext;

 /// <summary>
 /// Items pushed in the current Push scope, counted back from the end of _pushedItems.
 /// </summary>
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _pushCount;
 /// <summary>
 /// Saved into each LayerState and reset to zero when a layer starts.
 /// </summary>
 [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _layerItemCount;

 public DrawingContextRecorder(BrushFactory2 factory, bool applyDefaultScale = true)
 {
  _savedPushCounts = new Stack<int>();
  _pushedItems = new List<Freezable>();
  _layers = new Stack<LayerState>();

  _factory = factory;
  // The group and its open context are created together; everything drawn goes into this group
  // until PushLayer replaces it.
  CurrentContext = (CurrentGroup = new DrawingGroup()).Open();

  if (applyDefaultScale)
  {
   // Scales both axes by 4/3 (1.3333334); it goes through PushTransformCore, so it is counted like
   // any other item and popped by Close.
   var scale = GeometryHelpers.CreateScale(1.3333334f, 1.3333334f);
   PushTransformCore(MatrixExtensions.azcz(scale));
  }
 }

 public override int PageNumber => _factory.apuj();
 public override int LineNumber 
 {
  get => _factory.apul(); 
  set => _factory.apum(value);
 }

 private protected override CoordinateMode2 GetCoordinateMode() => _factory.aqea();

 public override void Close()
 {
  // Layers come off first, then leftover items; PopItem removes each entry from _pushedItems, so
  // the second loop ends with the list empty.
  while (_layers.Count > 0)
  {
   PopLayer();
  }

  while (_pushedItems.Count > 0)
  {
   PopItem();
  }

  CurrentContext.Close();

  // Flattening runs only after the context is closed, when the group's content is final; its
  // return value for the root group is ignored.
  if (_factory.aqdz())
  {
   TryFlatten(CurrentGroup);
  }
 }

 /// <summary>
 /// Returns true when group can be merged into its parent: not frozen, no transform, a rectangular
 /// clip that contains all its content, opacity 1 and no opacity mask. A group without a
 /// RectangleGeometry clip, or with a transform, returns false, though its children are still
 /// flattened first, so nested mergeable groups collapse upward.
 /// </summary>
 private static bool TryFlatten(DrawingGroup group)
 {
  if (group.IsFrozen) return false;

  var children = group.Children;
  // Walks backwards so that removing index i and inserting the child's drawings at i, i+1 and so
  // on leaves the unvisited lower indices unchanged and keeps drawing order; e.g. [A, G(B, C), D]
  // with G mergeable becomes [A, B, C, D].
  for (int i = children.Count - 1; i >= 0; i--)
  {
   if (children[i] is DrawingGroup child && TryFlatten(child))
   {
    children.RemoveAt(i);
    for (int j = 0; j < child.Children.Count; j++)
    {
     children.Insert(i + j, child.Children[j]);
    }
    child.Children.Clear();
   }
  }

  if (group.Transform == null && group.ClipGeometry is RectangleGeometry clip)
  {
   group.ClipGeometry = null; // Prevent Bounds getter from using ClipGeometry.
   // Compares against the content's bounds with the clip removed; e.g. a clip (0,0,100,100) around
   // content at (10,10,50,50) contains it, so the clip is redundant.
   if (!clip.Rect.Contains(group.Bounds))
   {
    group.ClipGeometry = clip; // Restore the original ClipGeometry.
    return false;
   }

   // Once the clip is shown to contain the content it stays removed, even when opacity or a mask
   // keeps the group from being merged.
   return group.Opacity == 1 && group.OpacityMask == null;
  }

  return false;
 }

 public override void Clear(Brush4 brush)
 {
  // Fills a fixed 10000 by 10000 square from the origin with the brush and no pen.
  CurrentContext.DrawRectangle(_factory.aqee(brush), null, (Rect)new PreciseRect(0, 0, 10000, 10000));
 }

 public override void DrawLine(Stroke stroke, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
 {
  // ApplyBounds takes the stroke and the bounds by ref, so the pen is made only afterwards and the
  // end points are read back from bounds.
  var bounds = new LineBounds(MatrixExtensions.ToWpfPoint(start), MatrixExtensions.ToWpfPoint(end), stroke, _factory);
  BoundsExtensions.ApplyBounds(ref stroke, ref bounds, CoordinateMode2.Absolute);

  CurrentContext.DrawLine(_factory.aqef(stroke), bounds.Start, bounds.End);
 }

 public override void DrawRectangle(Brush4 fill, Stroke stroke, PreciseRect rect)
 {
  // Fill bounds use the factory's coordinate mode, stroke bounds always Absolute; the fill step is
  // skipped when fill.jep() is true and the stroke step when the stroke IsInvisible.
  if (!fill.jep())
  {
   var fillBounds = new TransformContext(rect);
   BoundsExtensions.ApplyBounds(ref fill, ref fillBounds, _factory.aqea());
  }

  if (!stroke.IsInvisible())
  {
   var strokeBounds = new RectStrokeSpec(rect, stroke.GetThickness());
   BoundsExtensions.ApplyBounds(ref stroke, ref strokeBounds, CoordinateMode2.Absolute);
  }

  CurrentContext.DrawRectangle(_factory.aqee(fill), _factory.aqef(stroke), (Rect)rect);
 }

 /// <summary>
 /// Same bounds handling as DrawRectangle; the radius width and height become the WPF corner radii
 /// on x and y.
 /// </summary>
 public override void DrawRoundedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, DoubleSize radius)
 {
  if (!fill.jep())
  {
   var fillBounds = new TransformContext(rect);
   BoundsExtensions.ApplyBounds(ref fill, ref fillBounds, _factory.aqea());
  }

  if (!stroke.IsInvisible())
  {
   var strokeBounds = new RectStrokeSpec(rect, stroke.GetThickness());
   BoundsExtensions.ApplyBounds(ref stroke, ref strokeBounds, CoordinateMode2.Absolute);
  }

  CurrentContext.DrawRoundedRectangle(_factory.aqee(fill), _factory.aqef(stroke), (Rect)rect, radius.GetWidth(), radius.GetHeight());
 }

 public override void DrawEllipse(Brush4 fill, Stroke stroke, System.Numerics.Vector2 center, DoubleSize radius)
 {
  // Starts as bgot and, when the fill is processed, takes the fill's bounds from zig() so that the
  // stroke's ShapeBounds can use them.
  var fillBounds = PreciseRect.bgot;
  if (!fill.jep())
  {
   var fillOperation = new EllipseFillOperation(center, radius);
   BoundsExtensions.ApplyBounds(ref fill, ref fillOperation, _factory.aqea());

   fillBounds = fillOperation.zig();
  }

  if (!stroke.IsInvisible())
  {
   var strokeBounds = new ShapeBounds(center, radius, stroke.GetThickness(), fillBounds);
   BoundsExtensions.ApplyBounds(ref stroke, ref strokeBounds, CoordinateMode2.Absolute);
  }

  CurrentContext.DrawEllipse(_factory.aqee(fill), _factory.aqef(stroke), MatrixExtensions.ToWpfPoint(center), radius.GetWidth(), radius.GetHeight());
 }

 public override void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 path)
 {
  // Geometry with the path's transform applied, shared by fill bounds, stroke bounds and the final
  // draw.
  var geometry = path.afsz(true, _factory.aqdy());
  Geometry cachedGeometry = null;

  if (!fill.jep())
  {
   var fillBounds = new ClipGeometryBounds(path, geometry, _factory.aqdy());
   BoundsExtensions.ApplyBounds(ref fill, ref fillBounds, _factory.aqea());

   // Any untransformed geometry the fill bounds built is handed to the stroke bounds, so it is
   // computed at most once.
   cachedGeometry = fillBounds.CachedGeometry;
  }

  if (!stroke.IsInvisible())
  {
   var strokeBounds = new PathGeometryBounds(path, geometry, stroke, _factory, cachedGeometry);
   BoundsExtensions.ApplyBounds(ref stroke, ref strokeBounds, CoordinateMode2.Absolute);
  }

  CurrentContext.DrawGeometry(_factory.aqee(fill), _factory.aqef(stroke), geometry);
 }

 /// <summary>
 /// Draws the path directly, skipping ApplyBounds for both fill and stroke.
 /// </summary>
 private protected override void DrawPathCore(Brush4 fill, Stroke stroke, PathGeometry4 path)
 {
  CurrentContext.DrawGeometry(_factory.aqee(fill), _factory.aqef(stroke), path.afsz(true, _factory.aqdy()));
 }

 public override void DrawGlyphRun(GlyphRun4 run, Vector2 origin)
 {
  // aqek converts the run placed at origin; when it returns false nothing is drawn.
  if (_factory.aqek(run, origin, out var glyphRun))
  {
   var fill = run.Context.lyp();
   var bounds = new GlyphRunBounds(glyphRun);
   BoundsExtensions.ApplyBounds(ref fill, ref bounds, _factory.aqea());

   CurrentContext.DrawGlyphRun(_factory.aqee(fill), glyphRun);
  }
 }

 public override void DrawGlyphRun(GlyphRun4 run, Matrix3x2 transform, Stroke stroke)
 {
  // The translation becomes the run's origin and is then cleared, so only the linear part of the
  // matrix decides between bbko and bbkp.
  if (!_factory.aqek(run, transform.Translation, out var glyphRun))
  {
   return;
  }

  transform.Translation = default;

  var fill = run.Context.lyp();

  if (transform.IsIdentity)
  {
   bbko(fill, stroke, glyphRun);
  }
  else
  {
   bbkp(fill, stroke, glyphRun, MatrixExtensions.azcz(transform));
  }
 }

 public override void DrawImage(ImageSource3 image, PreciseRect rect)
 {
  Drawing drawing;

  if (image is DrawingSurface2 surface)
  {
   // A surface with no CurrentDrawing draws nothing.
   if ((drawing = surface.CurrentDrawing) != null)
   {
    var size = surface._bounds;

    // Drawing at the surface's own size needs no transform; otherwise a transform maps the surface
    // onto rect, e.g. size 100×50 into (10,20,200,100) scales by 2 on both axes and moves by
    // (10,20).
    if (rect == new PreciseRect(size))
    {
     DrawingFlattener.DrawFlattened(CurrentContext, drawing, !_factory.aqdz());
     return;
    }

    var transform = GeometryHelpers.CreateAffine(rect.GetWidth() / size.GetWidth(), rect.GetHeight() / size.GetHeight(), rect.GetX(), rect.GetY());
    // Pushed directly on the context and popped within this call, so it is kept out of
    // _pushedItems and _pushCount.
    CurrentContext.PushTransform(MatrixExtensions.azcz(transform));

    DrawingFlattener.DrawFlattened(CurrentContext, drawing, !_factory.aqdz());

    CurrentContext.Pop();
   }
  }
  else if (_factory.aqej(image) is ImageSource imageSource)
  {
   // Other images go through aqej; anything that isn't a WPF ImageSource is skipped.
   CurrentContext.DrawImage(imageSource, (Rect)rect);
  }
 }

 /// <summary>
 /// True only when every advance width is zero and the run has glyph offsets; an empty run returns
 /// just whether offsets are present.
 /// </summary>
 private static bool HasZeroAdvancesWithOffsets(System.Windows.Media.GlyphRun run)
 {
  foreach (double advance in run.AdvanceWidths)
  {
   if (advance != 0d) return false;
  }

  return run.GlyphOffsets != null;
 }

 /// <summary>
 /// Yields one single-glyph run per glyph, each placed at the base origin shifted by its own
 /// offset; the origin is never advanced, so positions come from the offsets alone. Y is
 /// subtracted, so a positive offset Y moves the glyph up on WPF's downward Y axis. Each new run
 /// gets null offsets, since the shift is already in its origin.
 /// </summary>
 private static IEnumerable<System.Windows.Media.GlyphRun> SplitGlyphRun(System.Windows.Media.GlyphRun run)
 {
  var origin = run.BaselineOrigin;
  var indices = (Slice2<ushort>)run.GlyphIndices;
  var advances = (Slice2<double>)run.AdvanceWidths;
  var offsets = (Slice2<Point>)run.GlyphOffsets;
  var characters = (Slice2<char>)run.Characters;

  var count = run.GlyphIndices.Count;
  for (int i = 0; i < count; i++)
  {
   var offset = offsets[i];
   yield return new System.Windows.Media.GlyphRun(run.GlyphTypeface, run.BidiLevel, false, run.FontRenderingEmSize,
    indices.Subslice(i, 1), new Point(origin.X + offset.X, origin.Y - offset.Y), advances.Subslice(i, 1), null, characters.Subslice(i, 1), run.DeviceFontName, null, null, run.Language);
  }
 }

 public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null)
 {
  // A mask gets the pushed transforms unless its paint passes the check; inside a Push scope the
  // current scope's items are left out, e.g. 5 items with _pushCount 2 passes 3, while outside any
  // scope all 5 are passed.
  if (mask != null)
  {
   if (!mask.GetPaint().jeq().__n72c18ee2c1de448b36ed68d8())
   {
    mask = mask.ApplyTransforms(_pushedItems, _pushedItems.Count - (_savedPushCounts.Count > 0 ? _pushCount : 0));
   }
  }

  _layers.Push(new LayerState(CurrentGroup, blendMode, mask, _layerItemCount));

  // Every item is popped before the context is closed and then pushed again, in the same order, on
  // the new group's context, so later drawing keeps the same transform and clip; _pushedItems is
  // unchanged, so later PopItem calls pop from the new context.
  for (int i = _pushedItems.Count; i > 0; i--)
  {
   CurrentContext.Pop();
  }

  CurrentContext.Close();

  CurrentContext = (CurrentGroup = new DrawingGroup()).Open();

  foreach (var item in _pushedItems)
  {
   if (!(item is Transform transform))
   {
    if (item is Geometry clip)
    {
     CurrentContext.PushClip(clip);
     continue;
    }

    // Only Transform and Geometry items can be replayed; anything else throws
    // NotSupportedException.
    throw new NotSupportedException();
   }

   CurrentContext.PushTransform(transform);
  }

  _layerItemCount = 0;
 }

 public override void Push()
 {
  // Saves the outer count and starts the new scope at zero, so Pop undoes only the items pushed
  // after this call.
  _savedPushCounts.Push(_pushCount);
  _pushCount = 0;
 }

 public override void Pop()
 {
  // Each Pop must follow a matching Push: the Stack.Pop at the end throws
  // InvalidOperationException when no scope is saved.
  while (_pushCount > 0)
  {
   PopItem();
   _pushCount--;
  }

  _pushCount = _savedPushCounts.Pop();
 }

 private void PushTransformCore(System.Windows.Media.Transform transform)
 {
  // A null transform is pushed as Identity, so the item count stays in step.
  transform ??= System.Windows.Media.Transform.Identity;
  // At 128 or more items in the current scope, the trailing run of transforms is merged with the
  // new one into a single matrix. Walking back stops at the first clip or at the start of the
  // scope. E.g. at 128 with the last three items being transforms after a clip, three are popped
  // and removed, the count drops to 125, and the combined transform brings it to 126.
  if (_pushCount >= 128)
  {
   var combined = MatrixExtensions.FromWpfTransform(transform);

   int index, last = _pushedItems.Count - 1;
   int first = _pushedItems.Count - _pushCount;
   for (index = last; index >= first; index--)
   {
    if (_pushedItems[index] is not System.Windows.Media.Transform previous)
    {
     break;
    }

    // Multiplying each older transform on the right keeps the new transform innermost, as if the
    // items had stayed pushed separately.
    combined *= MatrixExtensions.FromWpfTransform(previous);
    CurrentContext.Pop();
   }

   var removed = _pushedItems.Count - (index + 1);
   // When the last item is a clip nothing merges, and the new transform is pushed on its own.
   if (removed > 0)
   {
    _pushedItems.RemoveRange(index + 1, removed);
    _pushCount -= removed;
    // If azcz gives null for the combined matrix, nothing is pushed, and the merged items are
    // already gone.
    if ((transform = MatrixExtensions.azcz(combined)) == null)
    {
     return;
    }
   }
  }

  CurrentContext.PushTransform(transform);
  _pushedItems.Add(transform);

  _pushCount++;
 }

 private void PushClipCore(System.Windows.Media.Geometry clip)
 {
  CurrentContext.PushClip(clip);
  _pushedItems.Add(clip);

  _pushCount++;
 }

 /// <summary>
 /// Leaves _pushCount alone; Pop decrements it itself, and Close pops regardless of scopes.
 /// </summary>
 private void PopItem()
 {
  CurrentContext.Pop();
  _pushedItems.RemoveAt(_pushedItems.Count - 1);
 }

 public override void PrependTransform(Matrix3x2 transform)
 {
  PushTransformCore(MatrixExtensions.azcz(transform));
 }

 public override void IntersectClip(PathGeometry4 clip)
 {
  PushClipCore(clip.afsz(true, _factory.aqdy()));
 }

 /// <summary>
 /// Hyperlinks, signatures, bookmarks and comments aren't recorded: these members do nothing,
 /// return null or return false.
 /// </summary>
 public override void BeginHyperlink(string uri, bool isExternal, int pageIndex, string name)
 {
 }

 public override void EndHyperlink(PreciseRect bounds)
 {
 }

 public override bool IsSignatureAnnotation(object annotation)
 {
  return false;
 }

 public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect bounds)
 {
  return null;
 }

 public override object SignatureDetached => null;

 public override bool CreateBookmarksUsingHeadings => false;

 public override bool CreateBookmarksUsingBookmarks => false;

 public override void AddBookmark(int level, string title)
 {
 }

 public override ImageSource3 GetImageSource(object key)
 {
  return _factory.aqeh(key);
 }

 /// <summary>
 /// The new surface is passed to _factory.aqei with key, and the caller draws into the returned
 /// context; DrawImage later replays the surface's CurrentDrawing.
 /// </summary>
 protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource)
 {
  var surface = new DrawingSurface2(size, _factory);
  _factory.aqei(key, surface);

  imageSource = surface;
  return surface.CreateContext();
 }

 public override void WriteComment(string comment)
 {
 }

 /// <summary>
 /// Bounds of a path for its fill. They come from the already transformed geometry, or, after
 /// SetHidden(true) on a path with a non-identity transform, from the untransformed geometry paired
 /// with that transform through GetTransform.
 /// </summary>
 private struct ClipGeometryBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PathGeometry4 _path;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Geometry _transformedGeometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool _option;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Geometry _untransformedGeometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _useTransformed;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public ClipGeometryBounds(PathGeometry4 path, Geometry transformedGeometry, bool option)
  {
   _untransformedGeometry = null;

   _path = path;
   _transformedGeometry = transformedGeometry;
   _option = option;
   _useTransformed = true;
   _bounds = PreciseRect.bgot;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Geometry CachedGeometry => _untransformedGeometry;

  /// <summary>
  /// Builds the untransformed geometry at most once per cache passed by ref; the transformed
  /// geometry is returned as is.
  /// </summary>
  internal static Geometry GetGeometryOrCompute(PathGeometry4 path, Geometry transformedGeometry, bool option, bool useTransformed, ref Geometry untransformedGeometry)
  {
   if (useTransformed)
   {
    return transformedGeometry;
   }

   untransformedGeometry ??= path.afsz(useTransformed, option);

   return untransformedGeometry;
  }

  public void SetHidden(bool value)
  {
   // The target state is transformed unless value is true and the path's transform isn't identity;
   // a switch clears the cached bounds so the next GetBounds recomputes.
   if (_useTransformed != (!value || _path.afrx().IsIdentity))
   {
    _useTransformed = !_useTransformed;
    _bounds = PreciseRect.bgot;
   }
  }

  public PreciseRect GetBounds()
  {
   // _bounds is a lazy cache: it starts at bgot and is computed whenever it IsNegative.
   if (_bounds.IsNegative())
   {
    _bounds = (PreciseRect)GetGeometryOrCompute(_path, _transformedGeometry, _option, _useTransformed, ref _untransformedGeometry).Bounds;
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return _useTransformed ? Matrix3x2.Identity : _path.afrx();
  }
 }

 /// <summary>
 /// Bounds of a line as drawn with the stroke's pen; SetHidden does nothing, and the transform is
 /// always identity.
 /// </summary>
 private struct LineBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly Point Start;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly Point End;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stroke _stroke;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly BrushFactory2 _factory;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public LineBounds(Point start, Point end, in Stroke stroke, BrushFactory2 factory)
  {
   Start = start;
   End = end;
   _stroke = stroke;
   _factory = factory;
   _bounds = PreciseRect.bgot;
  }

  public void SetHidden(bool value)
  {
  }

  public PreciseRect GetBounds()
  {
   if (_bounds.IsNegative())
   {
    // The stroke's paint is replaced by a preset color before the pen is made, so the bounds don't
    // depend on its own paint.
    _bounds = (PreciseRect)new LineGeometry(Start, End).GetRenderBounds(_factory.aqef(_stroke.WithPaint(PresetColors.ahys)));
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return Matrix3x2.Identity;
  }
 }

 /// <summary>
 /// Render bounds of a WPF geometry with the stroke's pen, with the paint replaced as in
 /// LineBounds.
 /// </summary>
 private struct GeometryBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Geometry _geometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stroke _stroke;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly BrushFactory2 _factory;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public GeometryBounds(Geometry geometry, in Stroke stroke, BrushFactory2 factory)
  {
   _geometry = geometry;
   _stroke = stroke;
   _factory = factory;
   _bounds = PreciseRect.bgot;
  }

  public void SetHidden(bool value)
  {
  }

  public PreciseRect GetBounds()
  {
   if (_bounds.IsNegative())
   {
    _bounds = (PreciseRect)_geometry.GetRenderBounds(_factory.aqef(_stroke.WithPaint(PresetColors.ahys)));
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return Matrix3x2.Identity;
  }
 }

 /// <summary>
 /// Snapshot saved by PushLayer: the group being left, the layer's blend mode and transformed mask,
 /// and the previous _layerItemCount.
 /// </summary>
 private readonly struct LayerState
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly DrawingGroup Group;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly BlendMode Mode;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly MaskedPaint Clip;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int ItemCount;

  public LayerState(DrawingGroup group, BlendMode mode, MaskedPaint clip, int itemCount)
  {
   Group = group;
   Mode = mode;
   Clip = clip;
   ItemCount = itemCount;
  }
 }

 /// <summary>
 /// Bounds of a geometry with no pen.
 /// </summary>
 private struct SimpleGeometryBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Geometry _geometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public SimpleGeometryBounds(Geometry geometry)
  {
   _geometry = geometry;
   _bounds = PreciseRect.bgot;
  }

  public void SetHidden(bool value)
  {
  }

  public PreciseRect GetBounds()
  {
   if (_bounds.IsNegative())
   {
    _bounds = (PreciseRect)_geometry.Bounds;
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return Matrix3x2.Identity;
  }
 }

 /// <summary>
 /// Stroke counterpart of ClipGeometryBounds: it makes the same switch between transformed and
 /// untransformed geometry, but its bounds include the stroke's pen. An untransformed geometry
 /// built for the fill can be passed in so it isn't rebuilt.
 /// </summary>
 private struct PathGeometryBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PathGeometry4 _path;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Geometry _transformedGeometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stroke _stroke;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly BrushFactory2 _factory;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Geometry _untransformedGeometry;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _useTransformed;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public PathGeometryBounds(PathGeometry4 path, Geometry transformedGeometry, in Stroke stroke, BrushFactory2 factory, Geometry untransformedGeometry = null)
  {
   _path = path;
   _transformedGeometry = transformedGeometry;
   _stroke = stroke;
   _factory = factory;
   _untransformedGeometry = untransformedGeometry;
   _useTransformed = true;
   _bounds = PreciseRect.bgot;
  }

  public void SetHidden(bool value)
  {
   if (_useTransformed != (!value || _path.afrx().IsIdentity))
   {
    _useTransformed = !_useTransformed;
    _bounds = PreciseRect.bgot;
   }
  }

  public PreciseRect GetBounds()
  {
   if (_bounds.IsNegative())
   {
    _bounds = (PreciseRect)ClipGeometryBounds.GetGeometryOrCompute(_path, _transformedGeometry, _factory.aqdy(), _useTransformed, ref _untransformedGeometry).GetRenderBounds(_factory.aqef(_stroke.WithPaint(PresetColors.ahys)));
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return _useTransformed ? Matrix3x2.Identity : _path.afrx();
  }
 }

 /// <summary>
 /// Ink bounds of a converted glyph run, always in identity space.
 /// </summary>
 private struct GlyphRunBounds : BoundsProvider
 {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly System.Windows.Media.GlyphRun _glyphRun;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PreciseRect _bounds;

  public GlyphRunBounds(System.Windows.Media.GlyphRun glyphRun)
  {
   _glyphRun = glyphRun;
   _bounds = PreciseRect.bgot;
  }

  public void SetHidden(bool value)
  {
  }

  public PreciseRect GetBounds()
  {
   if (_bounds.IsNegative())
   {
    _bounds = (PreciseRect)_glyphRun.ComputeInkBoundingBox();
   }

   return _bounds;
  }

  public Matrix3x2 GetTransform()
  {
   return Matrix3x2.Identity;
  }
 }
}
