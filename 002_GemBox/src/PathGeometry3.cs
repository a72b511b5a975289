/*
 * Stores a drawing path as two compact parallel arrays: one SegmentKind per segment, and a flat
 * list of Point2 values that each kind consumes in a fixed count given by PointCounts. A segment
 * kind keeps its type in the low four bits, and bit 128 marks a figure as closed. PathBuilder
 * appends segments into its own growing arrays. Its Build resolves the smoothing and then hands
 * those arrays, together with the scale, closed and filled settings, to the PathGeometry3 the
 * builder came from, which it returns. SegmentEnumerator walks the kinds with a running point
 * offset and yields PathSegment views. Render replays those views into a PathGeometry4 builder
 * through a scaling matrix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;

internal sealed class PathGeometry3 : IEnumerable<PathGeometry3.PathSegment>
{
	/// <summary>
	/// Points used per segment, indexed by the kind's byte value. Slot 0 is no kind, Figure and
	/// Line use 1, QuadraticBezier uses 2, Bezier uses 3, and Arc uses 2.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] PointCounts = new int[] {
		0,
		1,
		1,
		2,
		3,
		2,
	};
	
	/// <summary>
	/// Raw kinds with their close flags. Only the first kindCount entries are segments, because a
	/// trimmed array may still keep up to about ten percent slack.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SegmentKind[] kinds;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int kindCount;
	
	/// <summary>
	/// Points in segment order. Each segment's points sit right after those of the segment before
	/// it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Point2[] points;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int pointCount;
	
	/// <summary>
	/// Divisor for the context width in Render. Zero makes the x factor 1/12700, independent of the
	/// width.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long scaleX;
	
	/// <summary>
	/// Divisor for the context height in Render. Zero makes the y factor 1/12700.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long scaleY;
	
	/// <summary>
	/// Null until Build stores the result of ResolveSmoothing. Render reads it with .Value, so it
	/// needs a built path.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BlendModeXml? smoothing;
	
	/// <summary>
	/// Starts true, and CreateBuilder copies it, so a builder on a fresh path defaults to closed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isClosed = true;
	
	/// <summary>
	/// Starts true, and a new builder inherits it the same way.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFilled = true;

	public long GetScaleX()
	{
		return this.scaleX;
	}
	
	private void SetScaleX(long value)
	{
		this.scaleX = value;
	}
	
	public long GetScaleY()
	{
		return this.scaleY;
	}
	
	private void SetScaleY(long value)
	{
		this.scaleY = value;
	}
	
	public BlendModeXml? GetSmoothing()
	{
		return this.smoothing;
	}
	
	private void SetSmoothing(BlendModeXml? value)
	{
		this.smoothing = value;
	}
	
	public bool GetIsClosed()
	{
		return this.isClosed;
	}
	
	private void SetIsClosed(bool value)
	{
		this.isClosed = value;
	}
	
	public bool GetIsFilled()
	{
		return this.isFilled;
	}
	
	private void SetIsFilled(bool value)
	{
		this.isFilled = value;
	}

	/// <summary>
	/// Returns the raw kind, still carrying the close flag. PathSegment strips that flag itself.
	/// </summary>
	[IndexerName("KindAt")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SegmentKind this[int index]
	{
		get
		{
			return this.kinds[index];
		}
	}

	private int GetSegmentCount()
	{
		return this.kindCount;
	}

	private Point2 GetPointAt(int index)
	{
		return this.points[index];
	}

	/// <summary>
	/// Returns a new PathGeometry4 that uses the even-odd fill rule and the stored smoothing, with
	/// one figure or segment call per stored segment.
	/// </summary>
	public PathGeometry4 Render(ExpressionContext context, Vector2 offset)
	{
		// x factor example: a context width of 25400 with scaleX 2 gives (25400/2)/12700 = 1. The
		// offset becomes the matrix translation.
		Matrix3x2 transform = GeometryHelpers.CreateMatrix(
			(this.GetScaleX() != 0L ? context.GetWidth() / this.GetScaleX() : 1d) / 12700d,
			0d,
			0d,
			(this.GetScaleY() != 0L ? context.GetHeight() / this.GetScaleY() : 1d) / 12700d,
			offset.X, offset.Y);
		
		PathGeometry4.PathBuilder2 builder = new PathGeometry4().CreateBuilder();
		builder.SetFillRule(FillRule2.EvenOdd);
		// Throws if smoothing is still null, which is the case before Build has run.
		builder.SetBlendMode((BlendMode2)this.GetSmoothing().Value);

		// Holds the last endpoint in untransformed context coordinates, because ArcTo takes the
		// untransformed start together with the matrix.
		Vector2 current = default(Vector2);
		SegmentEnumerator enumerator = this.GetSegmentEnumerator();
		while (enumerator.MoveNext())
		{
			PathSegment segment = enumerator.Current;
			switch (segment.GetKind())
			{
				case SegmentKind.Figure:
					// A figure also resets current. The second argument is true unless smoothing
					// is None, and the third argument is this figure's own close flag.
					Vector2 start = current = segment.GetPoint(0).ToVector(context);
					builder.BeginFigure(
						MatrixExtensions.TransformPoint(in transform, in start),
						!(this.GetSmoothing() == BlendModeXml.None),
						segment.HasCloseFlag());
					break;
					
				case SegmentKind.Line:
					// Each segment receives the path-wide IsClosed value instead of a per-segment
					// flag.
					Vector2 lineEnd = current = segment.GetPoint(0).ToVector(context);
					builder.LineTo(
						MatrixExtensions.TransformPoint(in transform, in lineEnd),
						this.GetIsClosed(), 
						false);
					break;
					
				case SegmentKind.QuadraticBezier:
					Vector2 control = segment.GetPoint(0).ToVector(context);
					Vector2 quadraticEnd = current = segment.GetPoint(1).ToVector(context);
					builder.QuadraticBezierTo(
						MatrixExtensions.TransformPoint(in transform, in control),
						MatrixExtensions.TransformPoint(in transform, in quadraticEnd),
						this.GetIsClosed(), 
						false);
					break;

				case SegmentKind.Bezier:
					Vector2 control1 = segment.GetPoint(0).ToVector(context);
					Vector2 control2 = segment.GetPoint(1).ToVector(context);
					Vector2 bezierEnd = current = segment.GetPoint(2).ToVector(context);
					builder.BezierTo(
						MatrixExtensions.TransformPoint(in transform, in control1),
						MatrixExtensions.TransformPoint(in transform, in control2),
						MatrixExtensions.TransformPoint(in transform, in bezierEnd),
						this.GetIsClosed(), 
						false);
					break;

				case SegmentKind.Arc:
					// An arc's two points are not coordinates. The first holds the x and y radii,
					// and the second holds the start and sweep angles, evaluated with
					// EvaluateHigh.
					Point2 radius = segment.GetPoint(0);
					Point2 angles = segment.GetPoint(1);
					
					// current goes in by ref, so the arc starts at the previous endpoint and the
					// builder can move current on for the segments after it.
					builder.ArcTo(
						ref current, 
						new DoubleSize(
							radius.GetX().Evaluate(context), 
							radius.GetY().Evaluate(context)),
						angles.GetX().EvaluateHigh(context), 
						angles.GetY().EvaluateHigh(context),
						transform, 
						this.GetIsClosed(), 
						false);
						
					break;
			}
		}
		
		return builder.Build();
	}

	/// <summary>
	/// The builder copies this path's settings but starts with empty segment arrays. Its Build
	/// replaces this path's segments and settings in place.
	/// </summary>
	public PathGeometry3.PathBuilder CreateBuilder()
	{
		return new PathGeometry3.PathBuilder(this);
	}

	public PathGeometry3.SegmentEnumerator GetSegmentEnumerator()
	{
		return new PathGeometry3.SegmentEnumerator(this);
	}

	/// <summary>
	/// Calls through the interface box the struct enumerator. Render calls GetSegmentEnumerator
	/// directly and avoids that.
	/// </summary>
	IEnumerator<PathSegment> IEnumerable<PathSegment>.GetEnumerator()
	{
		return this.GetSegmentEnumerator();
	}
	
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetSegmentEnumerator();
	}
	#region Nested Types

	/// <summary>
	/// Fluent builder. Each Add call appends one kind and exactly PointCounts of that kind points,
	/// which keeps the two arrays aligned for the enumerator's running offset.
	/// </summary>
	public sealed class PathBuilder
	{
		private readonly PathGeometry3 path;
		
		private long scaleX;
		private long scaleY;
		private BlendModeXml? smoothing;
		private bool isClosed;
		private bool isFilled;
		
		private int kindCount;
		private int pointCount;
		
		private SegmentKind[] kinds = new SegmentKind[4];
		private Point2[] points = new Point2[4];
		
		/// <summary>
		/// Index of the last figure's kind. CloseFigure called before any AddFigure would index -1
		/// and throw.
		/// </summary>
		private int figureStart = -1;

		internal PathBuilder(PathGeometry3 path)
		{
			this.path = path;
			
			this.scaleX = this.path.GetScaleX();
			this.scaleY = this.path.GetScaleY();
			this.smoothing = this.path.GetSmoothing();
			this.isClosed = this.path.GetIsClosed();
			this.isFilled = this.path.GetIsFilled();
		}
		
		/// <summary>
		/// An explicit smoothing value wins. Otherwise a path of zero or one segment gets None, and
		/// a longer path gets Normal only if HasClosedFigure finds a closed figure.
		/// </summary>
		private BlendModeXml ResolveSmoothing() 
		{
			if (this.smoothing.HasValue)
				return this.smoothing.Value;
			
			if (this.kindCount <= 1)
				return BlendModeXml.None;
			
			return this.HasClosedFigure() ? BlendModeXml.Normal : BlendModeXml.None;
		}

		/// <summary>
		/// Walks the kinds with a running point index and reports true as soon as any figure is
		/// closed, either explicitly or by ending where it began.
		/// </summary>
		private bool HasClosedFigure() 
		{
			Point2 figureStart = default;
			Point2 current = default;
			bool hasLine = false;
			
			for (int index = 0, pointIndex = 0; index < this.kindCount; index++)
			{
				SegmentKind rawKind = this.kinds[index];
				// Masking with 15 drops the close flag, so the kind can index PointCounts.
				SegmentKind kind = rawKind & (SegmentKind)15;
				
				int count = PathGeometry3.PointCounts[(byte)kind];
				if (kind == SegmentKind.Figure)
				{
					// A figure closed through CloseFigure counts immediately.
					if ((rawKind & (SegmentKind)128) == (SegmentKind)128)
						return true;
						
					// Reaching a new figure checks whether the previous figure had segments and
					// ended at its start point.
					if (hasLine && figureStart == current)
						return true;
						
					figureStart = current = this.points[pointIndex];
					hasLine = false;
				}
				else if (count > 0)
				{
					// A segment's last point is its end point. For example, a Bezier at pointIndex
					// 4 ends at points[6].
					current = this.points[pointIndex + count - 1];
					hasLine = true;
				}
				
				pointIndex += count;
			}
			
			// The last figure has no following figure to trigger the check. Example: Figure A,
			// Line B, Line A leaves current equal to A, so the result is true.
			return hasLine && figureStart == current;
		}

		public PathGeometry3.PathBuilder SetScaleX(long value)
		{
			this.scaleX = value;
			
			return this;
		}
		
		public PathGeometry3.PathBuilder SetScaleY(long value)
		{
			this.scaleY = value;
			
			return this;
		}

		public PathGeometry3.PathBuilder SetSmoothing(BlendModeXml value)
		{
			this.smoothing = value;
			
			return this;
		}

		public PathGeometry3.PathBuilder SetIsClosed(bool value)
		{
			this.isClosed = value;
			
			return this;
		}
		
		public PathGeometry3.PathBuilder SetIsFilled(bool value)
		{
			this.isFilled = value;
			
			return this;
		}

		/// <summary>
		/// Records this figure's slot so that CloseFigure can flag it.
		/// </summary>
		public PathGeometry3.PathBuilder AddFigure(Point2 point)
		{
			this.figureStart = this.kindCount;
			
			this.EnsureKindCapacity(1);
			this.kinds[this.kindCount++] = SegmentKind.Figure;
			
			this.EnsurePointCapacity(1);
			this.points[this.pointCount++] = point;
			
			return this;
		}
		
		public PathGeometry3.PathBuilder CloseFigure()
		{
			// Sets bit 128 on the current figure's kind, which HasCloseFlag and HasClosedFigure
			// read. Calling it again changes nothing.
			this.kinds[this.figureStart] |= (SegmentKind)128;
			
			return this;
		}

		public PathGeometry3.PathBuilder AddLine(Point2 point)
		{
			this.EnsureKindCapacity(1);
			this.kinds[this.kindCount++] = SegmentKind.Line;
			
			this.EnsurePointCapacity(1);
			this.points[this.pointCount++] = point;
			
			return this;
		}

		/// <summary>
		/// Stores the control point before the end point, matching GetPoint(0) and GetPoint(1) in
		/// Render.
		/// </summary>
		public PathGeometry3.PathBuilder AddQuadraticBezier(Point2 control, Point2 end)
		{
			this.EnsureKindCapacity(1);
			this.kinds[this.kindCount++] = SegmentKind.QuadraticBezier;
			
			this.EnsurePointCapacity(2);
			this.points[this.pointCount] = control;
			this.points[this.pointCount + 1] = end;
			this.pointCount += 2;
			
			return this;
		}
		
		public PathGeometry3.PathBuilder AddBezier(Point2 control1, Point2 control2, Point2 end)
		{
			this.EnsureKindCapacity(1);
			this.kinds[this.kindCount++] = SegmentKind.Bezier;
			
			this.EnsurePointCapacity(3);
			this.points[this.pointCount] = control1;
			this.points[this.pointCount + 1] = control2;
			this.points[this.pointCount + 2] = end;
			this.pointCount += 3;
			
			return this;
		}

		/// <summary>
		/// Packs the four CellValues into two Point2 slots: the radii first, then the start and
		/// sweep angles.
		/// </summary>
		public PathGeometry3.PathBuilder AddArc(CellValue radiusX, CellValue radiusY, CellValue startAngle, CellValue sweepAngle)
		{
			this.EnsureKindCapacity(1);
			this.kinds[this.kindCount++] = SegmentKind.Arc;
			
			this.EnsurePointCapacity(2);
			this.points[this.pointCount] = new Point2(radiusX, radiusY);
			this.points[this.pointCount + 1] = new Point2(startAngle, sweepAngle);
			this.pointCount += 2;
			
			return this;
		}

		/// <summary>
		/// Trims first, so the path receives the final arrays. Those arrays are assigned by
		/// reference to the path, not copied.
		/// </summary>
		public PathGeometry3 Build()
		{
			this.TrimKinds();
			this.TrimPoints();
			
			this.path.SetScaleX(this.scaleX);
			this.path.SetScaleY(this.scaleY);
			this.path.SetSmoothing(this.ResolveSmoothing());
			this.path.SetIsClosed(this.isClosed);
			this.path.SetIsFilled(this.isFilled);
			
			this.path.kinds = this.kinds;
			this.path.kindCount = this.kindCount;
			
			this.path.points = this.points;
			this.path.pointCount = this.pointCount;
			
			return this.path;
		}
		
		/// <summary>
		/// Grows by doubling, or to the exact need if doubling is too small. For example, a fifth
		/// kind in a 4-slot array grows it to 8.
		/// </summary>
		private void EnsureKindCapacity(int count)
		{
			int required = this.kindCount + count;
			if (this.kinds.Length >= required)
				return;
			
			int length = this.kinds.Length * 2;
			if (length < required)
				length = required;
			
			Array.Resize(ref this.kinds, length);
		}
		
		/// <summary>
		/// Same growth rule for points. Adding a Bezier with pointCount 3 and length 4 needs 6
		/// slots, and doubling gives 8.
		/// </summary>
		private void EnsurePointCapacity(int count)
		{
			int required = this.pointCount + count;
			if (this.points.Length >= required)
				return;
			
			int length = this.points.Length * 2;
			if (length < required)
				length = required;
			
			Array.Resize(ref this.points, length);
		}
		
		/// <summary>
		/// Shrinks only when less than 90% of the array is used. Five kinds in 8 slots fall below
		/// (int)7.2 = 7 and resize to 5, while seven kinds keep all 8 slots.
		/// </summary>
		private void TrimKinds()
		{
			if (this.kindCount >= (int)(this.kinds.Length * 0.9))
				return;
				
			Array.Resize(ref this.kinds, this.kindCount);
		}
		
		private void TrimPoints()
		{
			if (this.pointCount >= (int)(this.points.Length * 0.9))
				return;
				
			Array.Resize(ref this.points, this.pointCount);
		}
	}

	/// <summary>
	/// Values 1 to 5 fit in the low four bits, leaving bit 128 free for the close flag. Zero is the
	/// kind of a default PathSegment.
	/// </summary>
	public enum SegmentKind : byte
	{
		Figure = 1,
		Line = 2,
		QuadraticBezier = 3, 
		Bezier = 4,
		Arc = 5 
	}

	/// <summary>
	/// Mutable struct enumerator over a built path. It tracks the segment index and the offset of
	/// that segment's first point.
	/// </summary>
	public struct SegmentEnumerator : IEnumerator<PathSegment>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PathGeometry3 path;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int segmentIndex;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pointIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PathGeometry3.PathSegment current;
		public readonly PathGeometry3.PathSegment Current
		{
			get
			{
				return this.current;
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				return this.Current;
			}
		}

		internal SegmentEnumerator(PathGeometry3 path)
		{
			this.path = path;
			this.segmentIndex = 0;
			this.pointIndex = 0;
			this.current = default(PathGeometry3.PathSegment);
		}

		private void SetCurrent(PathGeometry3.PathSegment segment)
		{
			this.current = segment;
		}

		public bool MoveNext()
		{
			// Past the end, Current becomes default and every further call keeps returning false.
			if (this.segmentIndex >= this.path.GetSegmentCount())
			{
				this.SetCurrent(default(PathGeometry3.PathSegment));
				return false;
			}
			
			this.SetCurrent(new PathGeometry3.PathSegment(this.path, this.pointIndex, this.path[this.segmentIndex]));
			this.segmentIndex++;
			// Advances the point offset by the kind's point count, so the next segment's
			// GetPoint(0) lands on its first point.
			this.pointIndex += PathGeometry3.PointCounts[(byte)this.Current.GetKind()];
			
			return true;
		}

		public void Reset()
		{
			this.segmentIndex = 0;
			this.pointIndex = 0;
			
			this.SetCurrent(default(PathGeometry3.PathSegment));
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Lightweight view into the path's arrays. It keeps the path and a point offset and reads
	/// points only when asked.
	/// </summary>
	[DefaultMember("Item")]
	public readonly struct PathSegment : IFormattable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PathGeometry3 path;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int pointIndex;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PathGeometry3.SegmentKind rawKind;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PathGeometry3.SegmentKind kind;

		internal PathSegment(PathGeometry3 path, int pointIndex, PathGeometry3.SegmentKind rawKind)
		{
			this.path = path;
			this.pointIndex = pointIndex;
			this.rawKind = rawKind;
			
			// Keeps the raw kind for HasCloseFlag and the masked kind for the type.
			this.kind = rawKind & (PathGeometry3.SegmentKind)15;
		}
		
		public PathGeometry3.SegmentKind GetKind()
		{
			return this.kind;
		}
		
		public bool HasCloseFlag()
		{
			return (this.rawKind & (PathGeometry3.SegmentKind)128) != 0;
		}

		/// <summary>
		/// The index is relative to this segment's first point. An out-of-range value only fails at
		/// the point array's own bounds.
		/// </summary>
		public Point2 GetPoint(int index)
		{
			return this.path.GetPointAt(this.pointIndex + index);
		}

		public override string ToString()
		{
			return this.ToString(null, null);
		}
		
		/// <summary>
		/// Chooses a resource template by kind and fills it with formatted points. A figure gets an
		/// extra suffix when its close flag is set.
		/// </summary>
		public string ToString(string format, IFormatProvider provider)
		{
			PathGeometry3.SegmentKind segmentKind = this.GetKind();
			switch (segmentKind)
			{
				case PathGeometry3.SegmentKind.Figure:
					return string.Format(provider, ResourceStrings.ResolveString(1898172112), this.GetPoint(0).ToString(format, provider)) + (this.HasCloseFlag() ? ResourceStrings.ResolveString(1898172097) : string.Empty);
				case PathGeometry3.SegmentKind.Line:
					return string.Format(provider, ResourceStrings.ResolveString(1898172150), this.GetPoint(0).ToString(format, provider));
				case PathGeometry3.SegmentKind.QuadraticBezier:
					return string.Format(provider, ResourceStrings.ResolveString(1898172133), this.GetPoint(0).ToString(format, provider), this.GetPoint(1).ToString(format, provider));
				case PathGeometry3.SegmentKind.Bezier:
					return string.Format(provider, ResourceStrings.ResolveString(1898172173), this.GetPoint(0).ToString(format, provider), this.GetPoint(1).ToString(format, provider), this.GetPoint(2).ToString(format, provider));
				case PathGeometry3.SegmentKind.Arc:
					Point2 radius = this.GetPoint(0);
					Point2 angles = this.GetPoint(1);
					
					return string.Format(provider, ResourceStrings.ResolveString(1898172210), 
					radius.GetX().ToString(format, provider), radius.GetY().ToString(format, provider), 
					angles.GetX().ToString(format, provider), angles.GetY().ToString(format, provider));
			}
			
			// Reached for a default PathSegment, whose kind is 0.
			throw new InvalidOperationException();
		}
	}
	#endregion
}
