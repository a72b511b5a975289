/*
 * Holds one path element of a content collection as a list of subpaths, each made of straight or
 * cubic Bezier segments, together with fill, stroke and clip flags and separate fill and clip
 * rules. The public builder methods append subpaths and segments and return the same instance so
 * calls can be chained. Arcs and ellipses go through BuilderContext, which takes the drawing
 * library's figure, line and Bezier calls and replays them through the same builder methods.
 * Bounds and ToDrawingPath walk the subpaths into drawing contexts, while FromDrawingPath rebuilds
 * this element from a drawing path and may add sibling elements for stroke and clip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Operators;

namespace GemBox.Pdf.Content;

internal sealed class PdfPathContent : PdfVisualContentElement
{
	/// <summary>
	/// Flag set read and written through FillIsApplied, StrokeIsApplied and ClipIsApplied; it also
	/// drives FormatTypes and EqualsRendering.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfRenderingModes renderingModes;
	/// <summary>
	/// Rule that BuilderContext.SetFillRule updates only while fill is applied; clipRule below is
	/// updated only while clip is applied.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFillRule fillRule;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFillRule clipRule;
	/// <summary>
	/// Segment builders and CloseSubpath all act on this subpath, so BeginSubpath, AddRectangle or
	/// a figure start must come first or they throw.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfSubpath LastSubpath
	{
		get
		{
			int subpathsCount = Subpaths.Count;
			if (subpathsCount == 0)
				throw new InvalidOperationException($"The {nameof(PdfPathContent)} doesn't contain any {nameof(PdfSubpath)}. Use {nameof(BeginSubpath)} method before using the current method.");

			return Subpaths[subpathsCount - 1];
		}
	}
	public PdfSubpathCollection Subpaths { get; }

	internal PdfPathContent(PdfContentElementCollection collection, PdfContentFormatData formatData, List<PdfSubpath> subpaths) : base(collection, formatData)
	{
		Subpaths = new PdfSubpathCollection(this, subpaths);
	}

	public override PdfContentElementType ElementType => PdfContentElementType.Path;

	public override PdfQuad Bounds
	{
		get
		{
			// An empty path yields the default quad rather than a zero-size box at some point.
			int subpathsCount = Subpaths.Count;
			if (subpathsCount == 0)
				return default;

			var context = new GemBox.Drawing.Path.BoundsContext(0.25);
			// The transform wrapper is added only when needed, but bounds are always read from the
			// inner context, which receives the transformed geometry either way.
			var drawingContext = transform.IsIdentity
				? (GemBox.Drawing.Path.Context) context
				: context.BeginTransform().SetTransform(transform.ToDrawing());

			for (int i = 0; i < subpathsCount; i++)
			{
				var subpath = Subpaths[i];
				// Every figure is begun unclosed and filled, whatever the subpath's own IsClosed
				// says.
				drawingContext.BeginFigure(subpath.StartPoint.ToDrawing(), isFilled: true, isClosed: false);

				int segmentsCount = subpath.Segments.Count;
				for (int j = 0; j < segmentsCount; j++)
				{
					var segment = subpath.Segments[j];
					if (segment.IsStraight)
						drawingContext.LineTo(segment.EndPoint.ToDrawing(), isStroked: true, isSmoothJoin: false);
					else
						drawingContext.BezierTo(
							segment.ControlPoint1.ToDrawing(),
							segment.ControlPoint2.ToDrawing(),
							segment.EndPoint.ToDrawing(),
							isStroked: true,
							isSmoothJoin: false);
				}
			}
			var bounds = context.Bounds;
			return new PdfQuad(
				PdfPoint.FromDrawing(bounds.TopLeft),
				PdfPoint.FromDrawing(bounds.TopRight),
				PdfPoint.FromDrawing(bounds.BottomRight),
				PdfPoint.FromDrawing(bounds.BottomLeft));
		}
	}

	public PdfPathContent BeginSubpath(PdfPoint startPoint) => BeginSubpath(startPoint, isClosed: false);
	public PdfPathContent BeginSubpath(double startPointX, double startPointY) => BeginSubpath(new(startPointX, startPointY), isClosed: false);

	/// <summary>
	/// Starting a new subpath makes it the target of later LineTo, BezierTo and CloseSubpath calls.
	/// </summary>
	public PdfPathContent BeginSubpath(PdfPoint startPoint, bool isClosed)
	{
		Subpaths.Add(new(startPoint, isClosed));
		return this;
	}
	public PdfPathContent BeginSubpath(double startPointX, double startPointY, bool isClosed) => BeginSubpath(new(startPointX, startPointY), isClosed);

	public PdfPathContent LineTo(PdfPoint endPoint)
	{
		LastSubpath.Segments.Add(new(endPoint));
		return this;
	}
	public PdfPathContent LineTo(double endPointX, double endPointY) => LineTo(new(endPointX, endPointY));

	public PdfPathContent BezierTo(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
	{
		LastSubpath.Segments.Add(new(controlPoint1, controlPoint2, endPoint));
		return this;
	}
	public PdfPathContent BezierTo(double controlPoint1X, double controlPoint1Y, double controlPoint2X, double controlPoint2Y, double endPointX, double endPointY) =>
		BezierTo(new(controlPoint1X, controlPoint1Y), new(controlPoint2X, controlPoint2Y), new(endPointX, endPointY));

	/// <summary>
	/// The arc starts at the last subpath's end point, because BuilderContext seeds its current
	/// point from it. The sweep flag is inverted before it is passed on, so clockwise true reaches
	/// the drawing call as false; keep this when changing either side.
	/// </summary>
	public PdfPathContent ArcTo(PdfSize radius, PdfPoint endPoint, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0)
	{
		Open().ArcTo(new GemBox.Drawing.Size(radius.Width, radius.Height), endPoint.ToDrawing(), !isSweepDirectionClockwise, isLargeArc, rotationAngle, isStroked: true, isSmoothJoin: false);
		return this;
	}
	public PdfPathContent ArcTo(double radiusX, double radiusY, double endPointX, double endPointY, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0) =>
		ArcTo(new PdfSize(radiusX, radiusY), new PdfPoint(endPointX, endPointY), isSweepDirectionClockwise, isLargeArc, rotationAngle);

	public PdfPathContent CloseSubpath()
	{
		LastSubpath.IsClosed = true;
		return this;
	}

	public PdfPathContent AddRectangle(PdfPoint startPoint, PdfSize size)
	{
		Subpaths.Add(new(startPoint, size.Width, size.Height));
		return this;
	}
	public PdfPathContent AddRectangle(double startPointX, double startPointY, double width, double height) => AddRectangle(new(startPointX, startPointY), new(width, height));

	public PdfPathContent AddEllipse(PdfPoint center, PdfSize radius)
	{
		Open().AddEllipse(center.ToDrawing(), new GemBox.Drawing.Size(radius.Width, radius.Height), true, true);
		return this;
	}
	public PdfPathContent AddEllipse(double centerX, double centerY, double radiusX, double radiusY) => AddEllipse(new PdfPoint(centerX, centerY), new PdfSize(radiusX, radiusY));

	internal override PdfContentFormatTypes FormatTypes
	{
		get
		{
			// Only fill and stroke count; a clip-only path gives None. Example: stroke alone
			// yields Stroke | Device, and fill with stroke yields Fill | Stroke | Device.
			var formatTypes = PdfContentFormatTypes.None;
			if (PdfRenderingModeHelper.IsSet(renderingModes, PdfRenderingModes.Fill))
				formatTypes |= PdfContentFormatTypes.Fill;
			if (PdfRenderingModeHelper.IsSet(renderingModes, PdfRenderingModes.Stroke))
				formatTypes |= PdfContentFormatTypes.Stroke;

			if (formatTypes != PdfContentFormatTypes.None)
				formatTypes |= PdfContentFormatTypes.Device;

			return formatTypes;
		}
	}

	internal override bool FillIsApplied
	{
		get => PdfRenderingModeHelper.IsSet(renderingModes, PdfRenderingModes.Fill);
		set => SetRenderingModes(PdfRenderingModes.Fill, value);
	}

	internal override PdfFillRule FillRule
	{
		get => fillRule;
		set => this.Set(ref fillRule, value);
	}

	internal override bool StrokeIsApplied
	{
		get => PdfRenderingModeHelper.IsSet(renderingModes, PdfRenderingModes.Stroke);
		set => SetRenderingModes(PdfRenderingModes.Stroke, value);
	}

	internal override bool ClipIsApplied
	{
		get => PdfRenderingModeHelper.IsSet(renderingModes, PdfRenderingModes.Clip);
		set => SetRenderingModes(PdfRenderingModes.Clip, value);
	}

	internal override PdfFillRule ClipRule
	{
		get => clipRule;
		set => this.Set(ref clipRule, value);
	}

	private protected override PdfContentElement CloneCore(PdfContentElementCollection collection, PdfCloneContext context) => Clone(collection, context);

	internal PdfPathContent Clone(PdfContentElementCollection collection, PdfCloneContext context)
	{
		// The clone gets its own copy of the subpaths and starts from Initial format data;
		// CloneMembers then receives the source and context for the remaining members.
		var clone = new PdfPathContent(collection, PdfContentFormatData.Initial, Subpaths.Clone())
		{
			renderingModes = renderingModes,
			fillRule = fillRule,
			clipRule = clipRule,
		};
		clone.CloneMembers(this, context);
		return clone;
	}

	/// <summary>
	/// Changes only the bits in flags, leaving the other rendering-mode bits as they were.
	/// </summary>
	private void SetRenderingModes(PdfRenderingModes flags, bool value) => this.Set(ref renderingModes, PdfRenderingModeHelper.Set(renderingModes, flags, value));

	internal bool EqualsRendering(
		PdfContentFormatData otherFormatData,
		ref PdfMatrix otherTransform,
		PdfRenderingModes otherRenderingModes,
		PdfFillRule otherFillRule,
		PdfFillRule otherClipRule)
	{
		// Any path that fills or clips never counts as rendering the same, whatever the other side
		// holds, so only stroke-only or unpainted paths can match.
		if ((renderingModes & (PdfRenderingModes.Fill | PdfRenderingModes.Clip)) != 0)
			return false;

		return renderingModes == otherRenderingModes &&
			fillRule == otherFillRule &&
			clipRule == otherClipRule &&
			EqualsRendering(otherFormatData, ref otherTransform);
	}

	internal bool EqualsRendering(PdfPathContent other) => EqualsRendering(other.formatData, ref other.transform, other.renderingModes, other.fillRule, other.clipRule);

	/// <summary>
	/// Any value other than the two known rules falls back to nonzero.
	/// </summary>
	private static GemBox.Drawing.FillRule ToDrawingFillRule(PdfFillRule value) => value switch
	{
		PdfFillRule.NonzeroWindingNumber => GemBox.Drawing.FillRule.Nonzero,
		PdfFillRule.EvenOdd => GemBox.Drawing.FillRule.EvenOdd,
		_ => GemBox.Drawing.FillRule.Nonzero,
	};

	/// <summary>
	/// Uses this element's own rule and fill and stroke flags, with no extra transform.
	/// </summary>
	internal GemBox.Drawing.Path ToDrawingPath() => ToDrawingPath(ToDrawingFillRule(FillRule), FillIsApplied, StrokeIsApplied, GemBox.Drawing.Matrix.Identity);
	internal GemBox.Drawing.Path ToDrawingPath(
		GemBox.Drawing.FillRule fillRule,
		bool isFilled,
		bool isStroked,
		GemBox.Drawing.Matrix transform)
	{
		var context = new GemBox.Drawing.Path()
			.Open()
			.SetFillRule(fillRule)
			.BeginTransform(transform);

		int subpathsCount = Subpaths.Count;
		for (int i = 0; i < subpathsCount; i++)
		{
			var subpath = Subpaths[i];

			// A closed subpath is passed on as closed only when stroking; an unstroked path keeps
			// every figure open.
			context.BeginFigure(subpath.StartPoint.ToDrawing(), isFilled, subpath.IsClosed && isStroked);

			var segments = subpath.Segments;
			int segmentsCount = segments.Count;

			for (int j = 0; j < segmentsCount; j++)
			{
				var segment = segments[j];
				// The element-wide stroke flag is applied to every segment, so a path is stroked
				// entirely or not at all.
				if (segment.IsStraight)
					context.LineTo(segment.EndPoint.ToDrawing(), isStroked);
				else
					context.BezierTo(
						segment.ControlPoint1.ToDrawing(),
						segment.ControlPoint2.ToDrawing(),
						segment.EndPoint.ToDrawing(),
						isStroked);
			}
		}
		return context.Close();
	}

	/// <summary>
	/// Existing subpaths are dropped first, so the element ends up holding only the figures of
	/// path, or is removed.
	/// </summary>
	internal void FromDrawingPath(GemBox.Drawing.Path path)
	{
		Subpaths.Clear();

		// Each flag may be null when the drawing path mixes filled and unfilled, or stroked and
		// unstroked, figures; each combination of the two is handled below.
		path.IsFilledOrStroked(out bool? isFilled, out bool? isStroked);
		if (isFilled == true && isStroked == true)
		{
			// Flags are set before Open().SetFillRule because BuilderContext copies the rule only
			// into whichever of fill and clip is applied at that moment.
			FillIsApplied = true;
			StrokeIsApplied = true;

			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFigures(path);
		}
		else if (isFilled == true && isStroked == false)
		{
			FillIsApplied = true;
			StrokeIsApplied = false;

			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFigures(path);
		}
		else if (isFilled == true)
		{
			FillIsApplied = true;
			StrokeIsApplied = false;

			bool isClipping = ClipIsApplied;
			// Clip is turned off here before SetFillRule, so the clip rule is not touched now; it
			// is copied from FillRule onto the clipping copy below.
			ClipIsApplied = false;

			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFigures(path);

			var clone = AddEmptyCloneAfter(PdfRenderingModes.Stroke);
			clone.Open()
				.BeginTransform(path.Transform)
				.AddStrokedSegments(path);

			if (isClipping)
			{
				// The clipping copy is inserted after the stroke element, giving the order fill,
				// stroke, clip, and keeps these subpaths with fill off and clip on.
				var clippingClone = collection.AddClone(this, clone.Next);
				clippingClone.FillIsApplied = false;
				clippingClone.ClipIsApplied = true;
				clippingClone.ClipRule = FillRule;
			}
		}
		else if (isFilled == false && isStroked == true)
		{
			FillIsApplied = false;
			StrokeIsApplied = true;
			ClipIsApplied = false;

			Open()
				.BeginTransform(path.Transform)
				.AddFigures(path);
		}
		else if (isFilled == false && isStroked == false)
		{
			FillIsApplied = false;
			StrokeIsApplied = false;
			ClipIsApplied = false;

			// Nothing is filled or stroked, so the element is taken out of its collection instead
			// of being rebuilt.
			collection.Remove(this);
		}
		else if (isFilled == false)
		{
			FillIsApplied = false;
			StrokeIsApplied = true;
			ClipIsApplied = false;

			// Stroking is mixed and nothing is filled, so only the stroked segments are kept and
			// no fill rule is set.
			Open()
				.BeginTransform(path.Transform)
				.AddStrokedSegments(path);
		}
		else if (isStroked == false)
		{
			FillIsApplied = true;
			StrokeIsApplied = false;

			// Filling is mixed and nothing is stroked, so only the filled figures are kept.
			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFilledFigures(path);
		}
		else if (isStroked == true)
		{
			FillIsApplied = true;
			StrokeIsApplied = false;

			bool isClipping = ClipIsApplied;
			ClipIsApplied = false;

			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFilledFigures(path);

			var clone = AddEmptyCloneAfter(PdfRenderingModes.Stroke);
			clone.Open()
				.BeginTransform(path.Transform)
				.AddStrokedSegments(path);

			if (isClipping)
			{
				var clippingClone = collection.AddClone(this, clone.Next);
				clippingClone.FillIsApplied = false;
				clippingClone.ClipIsApplied = true;
				clippingClone.ClipRule = FillRule;
			}
		}
		else
		{
			FillIsApplied = true;
			StrokeIsApplied = false;

			bool isClipping = ClipIsApplied;
			ClipIsApplied = false;

			Open()
				.SetFillRule(path.FillRule)
				.BeginTransform(path.Transform)
				.AddFilledFigures(path);

			var clone = AddEmptyCloneAfter(PdfRenderingModes.Stroke);
			clone.Open()
				.BeginTransform(path.Transform)
				.AddStrokedSegments(path);

			if (isClipping)
			{
				var clippingClone = collection.AddClone(this, clone.Next);
				clippingClone.FillIsApplied = false;
				clippingClone.ClipIsApplied = true;
				clippingClone.ClipRule = FillRule;
			}
		}
	}

	private PdfPathContent AddEmptyCloneAfter(PdfRenderingModes renderingModes)
	{
		// AddPath with Next as the anchor puts the new element directly after this one; it has no
		// subpaths until the caller adds them.
		var clone = collection.AddPath(Next);
		clone.transform = transform;
		// The clone shares this element's format data as returned by the cache helper rather than
		// starting from Initial.
		clone.formatData = PdfFormatHelper.GetCachedFormatData(this, ref formatData);
		clone.renderingModes = renderingModes;
		clone.fillRule = fillRule;
		clone.clipRule = clipRule;
		return clone;
	}

	/// <summary>
	/// Each call makes a new builder, so consecutive Open calls still continue from the last
	/// subpath's end point.
	/// </summary>
	private GemBox.Drawing.Path.Context Open() => new BuilderContext(this);

	private sealed class BuilderContext : GemBox.Drawing.Path.BezierFlattenContext
	{
		private readonly PdfPathContent path;

		public BuilderContext(PdfPathContent path)
		{
			this.path = path;
			// Seeding the inherited current point lets arcs and later segments start where the
			// path already ends; on an empty path it stays at its default.
			if (this.path.Subpaths.Count > 0)
				currentPoint = this.path.LastSubpath.EndPoint.ToDrawing();
		}

		public override GemBox.Drawing.Path.Context SetFillRule(GemBox.Drawing.FillRule value)
		{
			var fillRule = FromDrawingFillRule(value);
			if (path.FillIsApplied)
				path.FillRule = fillRule;
			if (path.ClipIsApplied)
				path.ClipRule = fillRule;
			return this;
		}

		private static PdfFillRule FromDrawingFillRule(GemBox.Drawing.FillRule value) => value switch
		{
			GemBox.Drawing.FillRule.Nonzero => PdfFillRule.NonzeroWindingNumber,
			GemBox.Drawing.FillRule.EvenOdd => PdfFillRule.EvenOdd,
			_ => PdfFillRule.NonzeroWindingNumber,
		};

		public override GemBox.Drawing.Path.Context BeginFigure(GemBox.Drawing.Point startPoint, bool isFilled = true, bool isClosed = false)
		{
			// The isFilled argument is ignored; filling is governed by the element's flags.
			currentPoint = startPoint;
			path.BeginSubpath(PdfPoint.FromDrawing(currentPoint), isClosed);
			return this;
		}

		public override GemBox.Drawing.Path.Context CloseFigure()
		{
			// After closing, the current point is reset to its default instead of the subpath's
			// start point.
			currentPoint = default;
			path.CloseSubpath();
			return this;
		}

		public override GemBox.Drawing.Path.Context LineTo(GemBox.Drawing.Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			// The isStroked and isSmoothJoin arguments are ignored here and in BezierTo; the
			// current point is kept equal to the last point added.
			currentPoint = endPoint;
			path.LineTo(PdfPoint.FromDrawing(currentPoint));
			return this;
		}

		public override GemBox.Drawing.Path.Context BezierTo(GemBox.Drawing.Point controlPoint1, GemBox.Drawing.Point controlPoint2, GemBox.Drawing.Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			currentPoint = endPoint;
			path.BezierTo(
				PdfPoint.FromDrawing(controlPoint1),
				PdfPoint.FromDrawing(controlPoint2),
				PdfPoint.FromDrawing(currentPoint));
			return this;
		}
	}
}
