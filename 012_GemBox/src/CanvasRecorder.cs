/*
 * Implements the DrawingContext2 drawing calls without painting anything. Each visible call adds
 * an outline of its shape to the current frame's path builder, and Complete turns that outline
 * into the recorded bounds after clipping it and widening it by the pen. Frames form a stack: the
 * constructor pushes the first frame with the given region as its clip, and Save pushes a fresh
 * frame with an identity transform. Restore pops a frame, builds it and adds the resulting
 * rectangle to the frame below. GetBounds returns whatever Complete stored last. Calls whose paint
 * and pen are both empty add nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

sealed class CanvasRecorder : DrawingContext2
{
   #region Properties

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int baseDepth;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private Bounds bounds;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly StateStack states = new();

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private int depth = 1;

   #endregion

   #region Methods

   public CanvasRecorder(int baseDepth, Bounds region)
   {
      this.baseDepth = baseDepth;
      // The first frame must exist before GetFrame is used, and its initial clip limits everything
      // recorded in that frame to the region.
      states.Push();
      GetFrame().Clip = new VectorPath().CreateBuilder().AddRectangle(region, true, true).Build();
   }

   public Bounds GetBounds() => bounds;
   private void SetBounds(Bounds value) => bounds = value;

   private RecordingFrame GetFrame() => states.Peek();

   public VectorPath.PathBuilder GetPathBuilder() => GetFrame().GetPathBuilder();
   public void SetPathBuilder(VectorPath.PathBuilder value) => GetFrame().SetPathBuilder(value);

   public ref Matrix3x2 GetTransformRef() => ref GetFrame().Transform;

   [SpecialName]
   public override int GetBaseDepth() => baseDepth;

   [SpecialName]
   public override int GetDepth() => depth;

   [SpecialName]
   public override void SetDepth(int value) => depth = value;

   public override void Complete()
   {
      // Only the top frame is built, so shapes in frames pushed by Save and not yet restored are
      // left out of the result.
      if (GetFrame().TryBuild(out var region))
         SetBounds(region);
   }

   public override void ClipTo(PaletteEntry paint)
   {
   }

   public override void DrawLine(Pen2 pen, Vector2 start, Vector2 end)
   {
      // A line has no fill, so default paint is passed and only the pen can make it visible;
      // Accept also records that pen for the later stroke bounds.
      if (!Accept(default, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddLineFrom(start, end));
   }

   public override void DrawRectangle(PaletteEntry paint, Pen2 pen, Bounds region)
   {
      if (!Accept(paint, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void DrawRectangleStyled(PaletteEntry paint, Pen2 pen, Bounds region, DoubleSize cornerRadius)
   {
      if (!Accept(paint, pen))
         return;

      // cornerRadius is not used: a rounded rectangle lies inside its plain rectangle, so the full
      // rectangle covers it.
      SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void DrawPointStyled(PaletteEntry paint, Pen2 pen, Vector2 center, DoubleSize radius)
   {
      if (!Accept(paint, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddEllipse(center, radius, true, true));
   }

   public override void DrawPolyline(Pen2 pen, Vector2[] points)
   {
      if (!Accept(default, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddPolyline(points, points.Length));
   }

   public override void DrawPolylineWithPaint(PaletteEntry paint, Pen2 pen, Vector2[] points, PointEffect effect)
   {
      if (!Accept(paint, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddPolyline(points, points.Length, true, true));
   }

   public override void Render(PaletteEntry paint, Pen2 pen, VectorPath geometry)
   {
      if (!Accept(paint, pen))
         return;

      // The geometry carries its own transform; wrapping the builder applies it only to this path,
      // and Unwrap afterwards returns the builder to its previous state so later shapes are not
      // transformed by it.
      var matrix = geometry.GetTransform();

      if (!matrix.IsIdentity)
         SetPathBuilder(GetPathBuilder().WrapTransforming(matrix));

      SetPathBuilder(GetPathBuilder().AppendPath(geometry));

      if (!matrix.IsIdentity)
         SetPathBuilder(GetPathBuilder().Unwrap());
   }

   private protected override void DrawCore(PaletteEntry paint, Pen2 pen, VectorPath geometry) => Render(paint, pen, geometry);

   public override void DrawText(GlyphRun2 run, Vector2 position)
   {
      if (!Accept(run.Style.GetPaint(), default))
         return;

      FontSpec font = run.Style.GetFont();
      double width = run.GetAdvanceWidth();
      double height = font.MeasureSpan(Parent, out double ascent);

      // The box starts at the baseline minus the ascent and uses the measured height; e.g.
      // position (10, 50), ascent 8, advance 30 and height 12 give Bounds(10, 42, 30, 12).
      var region = new Bounds(position.X, position.Y - ascent, width, height);

      SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void DrawText(GlyphRun2 run, Matrix3x2 transform, Pen2 pen)
   {
      if (!Accept(run.Style.GetPaint(), default))
         return;

      FontSpec font = run.Style.GetFont();
      double width = run.GetAdvanceWidth();
      double ascent = font.GetScaledAscent();

      // The box is built in the run's own coordinates starting at x 0, then transformed in place
      // by the run matrix before it is added.
      var region = new Bounds(0d, -font.GetScaledDescent(), width, ascent);

      GeometryExtensions.TransformInPlace(in transform, ref region);

      SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void DrawImage(IRenderSource source, Bounds region)
   {
      // Images skip Accept, so they are always recorded and leave the frame's pen unchanged.
      SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void DrawArc(PaletteEntry paint, Pen2 pen, Bounds region, double x1, double x2, double y1, double y2)
   {
      if (!Accept(paint, pen))
         return;

      SetPathBuilder(GetPathBuilder().AddArc(region, x1, x2, y1, y2, true, true));
   }

   public override void Save() => states.Push();

   public override void Restore()
   {
      // The frame is taken before Pop so it can still be built afterwards; its clipped,
      // stroke-widened bounds go into the parent frame as one rectangle, and an empty child adds
      // nothing.
      var frame = GetFrame();
      states.Pop();

      if (frame.TryBuild(out var region))
         SetPathBuilder(GetPathBuilder().AddRectangle(region, true, true));
   }

   public override void SetTransform(Matrix3x2 transform)
   {
      var builder = GetPathBuilder();
      ref var existingTransform = ref GetTransformRef();

      // Each frame's transform starts at identity. The first SetTransform in a frame wraps the
      // builder so later shapes are transformed. Later calls prepend the new matrix to the stored
      // one and update the existing wrapper instead of nesting another.
      if (existingTransform.IsIdentity)
      {
         SetPathBuilder(builder.WrapTransforming(transform));
         existingTransform = transform;
      }
      else
      {
         GeometryExtensions.Prepend(ref existingTransform, in transform);
         SetPathBuilder(builder.SetTransform(existingTransform));
      }
   }

   /// <summary>
   /// These Draw overloads replace the current frame's clip rather than intersecting it with the
   /// old one; the clip takes effect only when the frame is built.
   /// </summary>
   public override void Draw(Bounds region) => GetFrame().Clip = new VectorPath().CreateBuilder().AddRectangle(region, true, true).Build();

   public override void Draw(VectorPath geometry) => GetFrame().Clip = geometry;

   public override void Draw(IEnumerable<(GlyphRun2, Matrix3x2)> runs)
   {
      // Each run's bounds are moved by its matrix and added as a rectangle, so the new clip is the
      // union of all the text boxes.
      var geometry = new VectorPath().CreateBuilder();

      foreach (var (run, matrix) in runs)
      {
         Bounds region = run.GetBounds(default, Parent);
         GeometryExtensions.TransformInPlace(in matrix, ref region);

         geometry.AddRectangle(region, true, true);
      }

      Draw(geometry.Build());
   }

   /// <summary>
   /// The members from here to LoadImage and CreateContext leave the recorded state untouched; the
   /// ones returning objects return null and the queries return false.
   /// </summary>
   public override void Annotate(string name, bool flag, int index, string value)
   {
   }

   public override void ClipRect2(Bounds region)
   {
   }

   public override bool Matches(object value) => false;

   public override DrawingContext2 CreateLayer(Bounds region) => null;

   [SpecialName]
   public override object GetTarget() => null;

   [SpecialName]
   public override bool IsRoot() => false;

   [SpecialName]
   public override bool IsLocked() => false;

   public override void WriteMessage(int code, string message)
   {
   }

   public override IRenderSource LoadImage(object source) => null;

   protected override DrawingContext2 CreateContext(object source, DoubleSize size, out IRenderSource renderSource)
   {
      renderSource = null;
      return null;
   }

   public override void SetName(string name)
   {
   }

   [SpecialName]
   public override bool GetIsCached() => false;

   private bool Accept(PaletteEntry paint, Pen2 pen)
   {
      // A call is dropped only when both paint and pen are empty. Otherwise the pen replaces the
      // frame's pen, so stroke bounds use the pen of the latest accepted call.
      if (paint.IsEmpty() && pen.IsEmpty())
         return false;

      GetFrame().Pen = pen;

      return true;
   }

   private sealed class StateStack
   {
      private readonly Stack<RecordingFrame> frames = new();

      public bool IsEmpty() => frames.Count == 0;

      public RecordingFrame Peek() => frames.Peek();

      public void Push() => frames.Push(new RecordingFrame());

      public RecordingFrame Pop()
      {
         // Only Pop checks for an empty stack; Peek relies on Stack<T>.Peek, which throws
         // InvalidOperationException on an empty stack.
         if (IsEmpty())
            throw new InvalidOperationException(StringResources.GetString(1104376069));

         return frames.Pop();
      }
   }

   private sealed class RecordingFrame
   {
      public VectorPath Clip;
      public Pen2 Pen;
      /// <summary>
      /// Each frame starts with an empty builder; every drawing call replaces it with the builder
      /// returned by its Add call.
      /// </summary>
      private VectorPath.PathBuilder pathBuilder = new VectorPath().CreateBuilder();
      public Matrix3x2 Transform = Matrix3x2.Identity;

      public VectorPath.PathBuilder GetPathBuilder() => pathBuilder;

      public void SetPathBuilder(VectorPath.PathBuilder value) => pathBuilder = value;

      public bool TryBuild(out Bounds region)
      {
         // Returns false with Bounds.Empty when nothing was recorded. Otherwise it intersects the
         // path with the clip, if one is set, widens it by the pen's stroke, and also returns
         // false when that leaves nothing.
         var geometry = GetPathBuilder().Build();

         if (geometry.IsEmpty())
         {
            region = Bounds.Empty;

            return false;
         }

         if (Clip != null)
            geometry = VectorPath.Combine(geometry, Clip, VectorPath.BooleanOp.Intersect, Matrix3x2.Identity, 0.25);

         region = geometry.GetStrokeBounds(in Pen, true, 0.25);

         return !region.IsEmpty();
      }
   }

   #endregion
}
