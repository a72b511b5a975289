using GemBox.Pdf.Objects;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents a PDF path content element.
	/// </summary>
#pragma warning disable CA1724
	public sealed class PdfPathContent : PdfVisualContentElement, IGraphicsStateOwner
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PathPaintMode PaintOperation;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFillRule FillRule;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFillRule ClipFillRule;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfSubpathCollection subpaths;

		internal PdfPathContent(PdfContentElementCollection parent, TextAppearance graphicsState, List<PdfSubpath> values) : base(parent, graphicsState) => subpaths = new PdfSubpathCollection(this, values);

		#region Internal properties and methods

		internal PathGeometry4 BuildGeometry()
		{
			PdfSubpathCollection subpaths = Subpaths;
			var matrix = Matrix3x2.Identity;

			return subpaths.BuildPath(in matrix, false);
		}

		/// <summary>
		/// Replaces the existing subpaths with the geometry of the given path. Fill and stroke
		/// flags are tri-state, and null means the path asks for that part to be converted rather
		/// than set directly.
		/// </summary>
		internal void ApplyPathState(PathGeometry4 path)
		{
			Subpaths.Clear();

			path.GetPaintFlags(out bool? fill, out bool? stroke);

			if (fill == true)
			{
				SetVisible(true);

				if (stroke == true)
				{
					SetStrokeEnabled(true);

					Subpaths.CreateWriter().SetFillRule(path.GetFillRule()).Transformed(path.GetTransform()).Append(path);

					return;
				}
				else if (stroke == false)
				{
					SetStrokeEnabled(false);

					Subpaths.CreateWriter().SetFillRule(path.GetFillRule()).Transformed(path.GetTransform()).Append(path);

					return;
				}

				// Fill is on and stroke is null. This element keeps only the fill, and the stroke
				// outline is written into a separate stroke-only element placed right after it.
				SetStrokeEnabled(false);

				// The clip flag is read before it is cleared so that a clip copy can be added
				// after the stroke element. The clip then still applies to later content, not only
				// to this element.
				bool isClipping = GetTextFlagEnabled();
				SetTextFlagEnabled(false);

				Subpaths.CreateWriter().SetFillRule(path.GetFillRule()).Transformed(path.GetTransform()).Append(path);

				// The new element copies the transform, graphics state and fill rules of this one.
				// Because it is inserted at Next, it is painted after the fill.
				var strokePath = PasteStrokePath(PathPaintMode.Stroke);
				strokePath.Subpaths.CreateWriter().Transformed(path.GetTransform()).AppendStroke(path);

				if (isClipping)
				{
					// The clone is inserted after the stroke element so that the clip takes effect
					// only once both paints are done. It is made invisible, with its clip rule
					// taken from this element's fill rule.
					var clippingPath = ContentElementContainer.AddClone<PdfPathContent>(this, strokePath.Next);
					clippingPath.SetVisible(false);
					clippingPath.SetTextFlagEnabled(true);
					clippingPath.SetTextFillRule(GetFillRule());
				}
			}
			else if (fill == false)
			{
				// With fill off, the element can no longer clip either, so the clip flag is
				// cleared in every branch below.
				SetVisible(false);
				SetTextFlagEnabled(false);

				if (stroke == true)
				{
					SetStrokeEnabled(true);

					Subpaths.CreateWriter().Transformed(path.GetTransform()).Append(path);
				}
				else if (stroke == false)
				{
					SetStrokeEnabled(false);

					// Nothing is painted when both flags are false, so the element is removed from
					// its container. After this call it no longer belongs to that container.
					ContentElementContainer.Remove(this);
				}
				else
				{
					// Stroke is null, so the stroke is emitted as a plain stroke of the path's
					// outline. AppendStroke is used here where Append is used when stroke is true.
					SetStrokeEnabled(true);

					Subpaths.CreateWriter().Transformed(path.GetTransform()).AppendStroke(path);
				}
			}
			else
			{
				// Fill is null. The fill geometry is built with AppendFill rather than Append.
				SetVisible(true);
				SetStrokeEnabled(false);

				if (stroke == false)
				{
					Subpaths.CreateWriter().SetFillRule(path.GetFillRule()).Transformed(path.GetTransform()).AppendFill(path);

					return;
				}

				// Same ordering as the fill-true branch above: fill here, stroke element next,
				// then an optional clip copy.
				bool isClipping = GetTextFlagEnabled();
				SetTextFlagEnabled(false);

				Subpaths.CreateWriter().SetFillRule(path.GetFillRule()).Transformed(path.GetTransform()).AppendFill(path);

				var strokePath = PasteStrokePath(PathPaintMode.Stroke);
				strokePath.Subpaths.CreateWriter().Transformed(path.GetTransform()).AppendStroke(path);

				if (isClipping)
				{
					var clippingPath = ContentElementContainer.AddClone<PdfPathContent>(this, strokePath.Next);
					clippingPath.SetVisible(false);
					clippingPath.SetTextFlagEnabled(true);
					clippingPath.SetTextFillRule(GetFillRule());
				}
			}
		}

		/// <summary>
		/// Inserts a sibling path directly after this element that shares its transform, graphics
		/// state and fill rules. Only the paint mode differs, and the caller supplies the geometry.
		/// </summary>
		PdfPathContent PasteStrokePath(PathPaintMode type)
		{
			PdfPathContent path = ContentElementContainer.AddPath(Next);
			path.TransformMatrix = TransformMatrix;
			// The graphics state is resolved by reference, so both elements refer to the same
			// resolved state.
			path.GraphicsState = GraphicsStateExtensions.ResolveStateRef(this, ref GraphicsState);
			path.PaintOperation = type;

			path.FillRule = FillRule;
			path.ClipFillRule = ClipFillRule;

			return path;
		}

		#endregion

		/// <summary>
		/// Gets the subpaths of this path.
		/// </summary>
		public PdfSubpathCollection Subpaths => subpaths;

		/// <inheritdoc />
		public override PdfContentElementType ElementType => PdfContentElementType.Path;

		/// <inheritdoc />
		public override PdfQuad Bounds => new PdfQuad(GetBounds(Subpaths, in TransformMatrix));

		/// <summary>
		/// Bounds in the element's own coordinate space, which is why the identity matrix is used.
		/// Bounds applies TransformMatrix instead.
		/// </summary>
		internal override PdfRect GetTransformedBounds()
		{
			PdfSubpathCollection subpaths = Subpaths;
			var matrix = PdfMatrix.Identity;

			return GetBounds(subpaths, in matrix);
		}

		/// <summary>
		/// Returns a default rectangle when there are no subpaths. Curves are measured through the
		/// path builder, not from their control points alone.
		/// </summary>
		static PdfRect GetBounds(PdfSubpathCollection subpaths, in PdfMatrix transform)
		{
			if (subpaths.Count == 0)
				return default;

			var builder = new PathGeometry4.PathBuilder();
			// The transforming wrapper is skipped when the matrix is identity. Either way the
			// points reach the same builder, and the bounds are read from that builder.
			PathGeometry4.PathBuilder2 sink = transform.IsIdentity ? builder : builder.Transformed().SetTransform(transform.ToNumericsMatrix());

			for (int i = 0; i < subpaths.Count; i++)
			{
				PdfSubpath subpath = subpaths[i];
				// Each subpath starts a new figure at its start point, and straight segments carry
				// only an end point. Closing flags are not passed on because they do not change
				// the bounds.
				sink.MoveTo(subpath.StartPoint.ToVector2(), true, false);

				for (int j = 0; j < subpath.Segments.Count; j++)
				{
					PdfLineSegment segment = subpath.Segments[j];

					if (segment.IsStraight)
						sink.LineTo(segment.EndPoint.ToVector2(), true, false);
					else
						sink.CubicTo(segment.ControlPoint1.ToVector2(), segment.ControlPoint2.ToVector2(), segment.EndPoint.ToVector2(), true, false);
				}
			}

			return PdfConversionExtensions.ToPdfRect(builder.GetBounds());
		}

		// Public methods

		/// <summary>
		/// Begins a new subpath of this path with the specified start point.
		/// </summary>
		/// <param name="startPoint">The start point of the subpath.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BeginSubpath(PdfPoint startPoint) => BeginSubpath(startPoint, false);

		/// <summary>
		/// Begins a new subpath of this path with the specified start point.
		/// </summary>
		/// <param name="startPointX">The X coordinate of the start point of the subpath.</param>
		/// <param name="startPointY">The Y coordinate of the start point of the subpath.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BeginSubpath(double startPointX, double startPointY) =>
			BeginSubpath(new PdfPoint(startPointX, startPointY), false);

		/// <summary>
		/// Begins a new subpath of this path with the specified start point.
		/// </summary>
		/// <param name="startPoint">The start point of the subpath.</param>
		/// <param name="isClosed"><see langword="true"/> to automatically close the subpath; otherwise, <see langword="false"/>.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BeginSubpath(PdfPoint startPoint, bool isClosed)
		{
			subpaths.Add(new PdfSubpath(startPoint, isClosed));

			return this;
		}

		/// <summary>
		/// Begins a new subpath of this path with the specified start point.
		/// </summary>
		/// <param name="startPointX">The X coordinate of the start point of the subpath.</param>
		/// <param name="startPointY">The Y coordinate of the start point of the subpath.</param>
		/// <param name="isClosed"><see langword="true"/> to automatically close the subpath; otherwise, <see langword="false"/>.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BeginSubpath(double startPointX, double startPointY, bool isClosed) =>
			BeginSubpath(new PdfPoint(startPointX, startPointY), isClosed);

		/// <summary>
		/// Adds a straight line from the current point to the specified end point.
		/// </summary>
		/// <param name="endPoint">The end point of the line.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent LineTo(PdfPoint endPoint)
		{
			// This needs an existing subpath, so BeginSubpath, AddRectangle or AddEllipse must be
			// called first. On an empty collection, Last() throws.
			subpaths.Last().Segments.Add(new PdfLineSegment(endPoint));

			return this;
		}

		/// <summary>
		/// Adds a straight line from the current point to the specified end point.
		/// </summary>
		/// <param name="endPointX">The X coordinate of the end point of the line.</param>
		/// <param name="endPointY">The Y coordinate of the end point of the line.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent LineTo(double endPointX, double endPointY) => LineTo(new PdfPoint(endPointX, endPointY));

		/// <summary>
		/// Adds a cubic Bézier curve from the current point using two control points and the specified end point.
		/// </summary>
		/// <param name="controlPoint1">The first control point of the curve.</param>
		/// <param name="controlPoint2">The second control point of the curve.</param>
		/// <param name="endPoint">The end point of the curve.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BezierTo(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
		{
			// Like LineTo, this appends to the last subpath, and its start is that subpath's
			// current point.
			subpaths.Last().Segments.Add(new PdfLineSegment(controlPoint1, controlPoint2, endPoint));

			return this;
		}

		/// <summary>
		/// Adds a cubic Bézier curve from the current point using two control points and the specified end point.
		/// </summary>
		/// <param name="controlPoint1X">The X coordinate of the first control point of the curve.</param>
		/// <param name="controlPoint1Y">The Y coordinate of the first control point of the curve.</param>
		/// <param name="controlPoint2X">The X coordinate of the second control point of the curve.</param>
		/// <param name="controlPoint2Y">The Y coordinate of the second control point of the curve.</param>
		/// <param name="endPointX">The X coordinate of the end point of the curve.</param>
		/// <param name="endPointY">The Y coordinate of the end point of the curve.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent BezierTo(double controlPoint1X, double controlPoint1Y, double controlPoint2X, double controlPoint2Y, double endPointX, double endPointY) =>
			BezierTo(new PdfPoint(controlPoint1X, controlPoint1Y), new PdfPoint(controlPoint2X, controlPoint2Y), new PdfPoint(endPointX, endPointY));

		/// <summary>
		/// Adds a arc from the current point with the specified radius to the specified end point.
		/// </summary>
		/// <param name="radius">The radius of the elliptical arc.</param>
		/// <param name="endPoint">The end point of the arc.</param>
		/// <param name="isSweepDirectionClockwise"><see langword="true"/> to draw a clockwise arc; otherwise, <see langword="false"/>.</param>
		/// <param name="isLargeArc"><see langword="true"/> to draw a large arc; otherwise, <see langword="false"/>.</param>
		/// <param name="rotationAngle">The rotation angle of the arc (expressed in degrees).</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent ArcTo(PdfSize radius, PdfPoint endPoint, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0)
		{
			// The writer receives the negated clockwise flag. The writer's sweep sense is the
			// opposite of the public parameter.
			Subpaths.CreateWriter().ArcTo(new DoubleSize(radius.Width, radius.Height), endPoint.ToVector2(), !isSweepDirectionClockwise, isLargeArc, rotationAngle, true, false);

			return this;
		}

		/// <summary>
		/// Adds a arc from the current point with the specified radius to the specified end point.
		/// </summary>
		/// <param name="radiusX">The X coordinate of the radius of the elliptical arc.</param>
		/// <param name="radiusY">The Y coordinate of the radius of the elliptical arc.</param>
		/// <param name="endPointX">The X coordinate of the end point of the arc.</param>
		/// <param name="endPointY">The Y coordinate of the end point of the arc.</param>
		/// <param name="isSweepDirectionClockwise"><see langword="true"/> to draw a clockwise arc; otherwise, <see langword="false"/>.</param>
		/// <param name="isLargeArc"><see langword="true"/> to draw a large arc; otherwise, <see langword="false"/>.</param>
		/// <param name="rotationAngle">The rotation angle of the arc (expressed in degrees).</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent ArcTo(double radiusX, double radiusY, double endPointX, double endPointY, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0) =>
			ArcTo(new PdfSize(radiusX, radiusY), new PdfPoint(endPointX, endPointY), isSweepDirectionClockwise, isLargeArc, rotationAngle);

		/// <summary>
		/// Close the current subpath and add a straight line from the current point to the subpath start point.
		/// </summary>
		/// <returns>This path content element.</returns>
		public PdfPathContent CloseSubpath()
		{
			// Marks the last subpath as closed, and there must be at least one. Calling it again
			// has no further effect.
			subpaths.Last().IsClosed = true;

			return this;
		}

		/// <summary>
		/// Adds a rectangle from the current point with the specified size.
		/// </summary>
		/// <param name="startPoint">The start point of the rectangle.</param>
		/// <param name="size">The size of the rectangle.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent AddRectangle(PdfPoint startPoint, PdfSize size)
		{
			// A rectangle always forms a new closed subpath and does not extend the current one.
			subpaths.Add(new PdfSubpath(startPoint, size.Width, size.Height, true));

			return this;
		}

		/// <summary>
		/// Adds a rectangle from the current point with the specified size.
		/// </summary>
		/// <param name="startPointX">The X coordinate of the start point of the rectangle.</param>
		/// <param name="startPointY">The Y coordinate of the start point of the rectangle.</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent AddRectangle(double startPointX, double startPointY, double width, double height) =>
			AddRectangle(new PdfPoint(startPointX, startPointY), new PdfSize(width, height));

		/// <summary>
		/// Adds an ellipse from the current point with the specified radii.
		/// </summary>
		/// <param name="center">The center point of the ellipse.</param>
		/// <param name="radius">The radius of the ellipse.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent AddEllipse(PdfPoint center, PdfSize radius)
		{
			// The ellipse is written through the subpath writer as its own figure of curve
			// segments.
			subpaths.CreateWriter().Ellipse(center.ToVector2(), new DoubleSize(radius.Width, radius.Height), true, true);

			return this;
		}

		/// <summary>
		/// Adds an ellipse from the current point with the specified radii.
		/// </summary>
		/// <param name="centerX">The X coordinate of the center point of the ellipse.</param>
		/// <param name="centerY">The Y coordinate of the center point of the ellipse.</param>
		/// <param name="radiusX">The X coordinate of the radii of the ellipse.</param>
		/// <param name="radiusY">The Y coordinate of the radii of the ellipse.</param>
		/// <returns>This path content element.</returns>
		public PdfPathContent AddEllipse(double centerX, double centerY, double radiusX, double radiusY) =>
			AddEllipse(new PdfPoint(centerX, centerY), new PdfSize(radiusX, radiusY));

		/// <summary>
		/// Device is added only when fill or stroke is set. A path that only clips, or does
		/// nothing, returns None.
		/// </summary>
		internal override ApplyScope GetClipContext()
		{
			ApplyScope scope = ApplyScope.None;

			if (PaintOperatorExtensions.HasPaint(PaintOperation, PathPaintMode.Fill))
				scope |= ApplyScope.Fill;

			if (PaintOperatorExtensions.HasPaint(PaintOperation, PathPaintMode.Stroke))
				scope |= ApplyScope.Stroke;

			if (scope != 0)
				scope |= ApplyScope.Device;

			return scope;
		}

		/// <summary>
		/// Here "visible" means the fill flag. Stroke and clip are set separately through the
		/// stroke and text-flag members.
		/// </summary>
		internal override bool GetVisible() => PaintOperatorExtensions.HasPaint(PaintOperation, PathPaintMode.Fill);

		internal override void SetVisible(bool value) => ModifyElementType(PathPaintMode.Fill, value);

		internal override PdfFillRule GetFillRule() => FillRule;

		internal override void SetFillRule(PdfFillRule value) => SetRefValue(ref FillRule, value);

		internal override bool GetStrokeEnabled() => PaintOperatorExtensions.HasPaint(PaintOperation, PathPaintMode.Stroke);

		internal override void SetStrokeEnabled(bool value) => ModifyElementType(PathPaintMode.Stroke, value);

		/// <summary>
		/// In this class the text flag corresponds to the Clip paint bit.
		/// </summary>
		internal override bool GetTextFlagEnabled() => PaintOperatorExtensions.HasPaint(PaintOperation, PathPaintMode.Clip);

		internal override void SetTextFlagEnabled(bool value) => ModifyElementType(PathPaintMode.Clip, value);

		internal override PdfFillRule GetTextFillRule() => ClipFillRule;

		internal override void SetTextFillRule(PdfFillRule value) => SetRefValue(ref ClipFillRule, value);

		private protected override PdfContentElement CreateCopy(PdfContentElementCollection parent, PdfDocumentCopier copier) => CreateClone(parent, copier);

		internal PdfPathContent CreateClone(PdfContentElementCollection parent, PdfDocumentCopier copier)
		{
			// The clone starts from the default appearance and receives copies of the subpaths.
			// Its appearance is then copied from this element through the copier.
			var clone = new PdfPathContent(parent, TextAppearance.Default, Subpaths.CloneSubpaths())
			{
				PaintOperation = PaintOperation,
				FillRule = FillRule,
				ClipFillRule = ClipFillRule
			};
			clone.CopyAppearance(this, copier);

			return clone;
		}

		PathPaintMode IGraphicsStateOwner.GetPaintMode() => PaintOperation;

		PdfFillRule IGraphicsStateOwner.GetFillRule() => GetFillRule();

		void IGraphicsStateOwner.SetFillRule(PdfFillRule value) => SetFillRule(value);

		PdfFillRule IGraphicsStateOwner.GetTextFillRule() => GetTextFillRule();

		void IGraphicsStateOwner.SetTextFillRule(PdfFillRule value) => SetTextFillRule(value);
		
		PdfLineCap IGraphicsStateOwner.GetLineCap() => GraphicsState.GetBounds().ToPdfLineCap();

		void IGraphicsStateOwner.RemoveContent() => Remove();

		void ModifyElementType(PathPaintMode flag, bool value) => SetRefValue(ref PaintOperation, PaintOperatorExtensions.WithPaint(PaintOperation, flag, value));

		internal bool MatchesState(TextAppearance state, ref PdfMatrix transform, PathPaintMode type, PdfFillRule fillRule, PdfFillRule clipFillRule)
		{
			// An element that fills or clips never matches, so only stroke-only or unpainted paths
			// can be merged.
			if ((PaintOperation & (PathPaintMode.Fill | PathPaintMode.Clip)) != 0) return false;

			// The paint mode, both fill rules, and the state and transform test in CanMerge must
			// all agree.
			return PaintOperation == type
				&& FillRule == fillRule
				&& ClipFillRule == clipFillRule
				&& CanMerge(state, ref transform);
		}

		internal bool MatchesState(PdfPathContent element) =>
			MatchesState(element.GraphicsState, ref element.TransformMatrix, element.PaintOperation, element.FillRule, element.ClipFillRule);
	}
}
