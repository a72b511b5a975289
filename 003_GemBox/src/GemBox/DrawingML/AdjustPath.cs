/*
 * Stores a shape outline as two flat arrays, one kind byte per segment plus a shared list of
 * points, and converts it into a Path scaled to a target size. Open returns a Context builder that
 * appends to its own arrays. Close copies the builder's settings and arrays into the path,
 * replacing whatever the path held. Enumeration walks the kind bytes and advances a running point
 * index by each kind's parameter count, so each Segment reads its points from a fixed offset.
 * ToPath consumes that enumeration and evaluates every point against an AdjustContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.DrawingML;

using Drawing;

sealed partial class AdjustPath : IEnumerable<AdjustPath.Segment>
{
	#region Instance

	#region Properties

	/// <summary>
	/// Stroke and ExtrusionAllowed start true, and Width, Height and Fill start at their defaults,
	/// until Context.Close sets them.
	/// </summary>
	public bool Stroke { get; private set; } = true;
	public bool ExtrusionAllowed { get; private set; } = true;

	public long Width { get; private set; }
	public long Height { get; private set; }
	public AdjustPathFillMode Fill { get; private set; }

	#endregion

	#region Methods

	/// <summary>
	/// Each axis is scaled by the context size over the path's own size, divided by PtToEmuFactor.
	/// A zero path size uses 1 instead of dividing. For example, Width 21600 with a context width
	/// of 43200 gives 2 / 12700. The offset is the matrix's translation.
	/// </summary>
	public Path ToPath( AdjustContext context, Vector offset )
	{
		Matrix matrix = new(
			( Width != 0 ? context.Width / Width : 1 ) / AdjustGuideFormula.PtToEmuFactor,
			0,
			0,
			( Height != 0 ? context.Height / Height : 1 ) / AdjustGuideFormula.PtToEmuFactor,
			offset.X,
			offset.Y );

		// Even-odd filling makes overlapping figures leave holes where they overlap instead of
		// adding up.
		var builder = new Path().Open();
		builder.SetFillRule( FillRule.EvenOdd );

		// Current point in untransformed coordinates. Each case stores its end point here, and
		// ArcTo receives it by ref so the arc can start from it and move it.
		Point point = default;

		foreach( var segment in this )
		{
			switch( segment.SegmentType )
			{
			case SegmentType.Figure:
				// Figures are filled unless Fill is None, and the closed flag comes from the
				// packed kind byte.
				builder.BeginFigure( matrix.Transform( point = segment[0].ToPoint( context ) ), Fill != AdjustPathFillMode.None, segment.IsClosed );
				break;
			case SegmentType.Line:
				builder.LineTo( matrix.Transform( point = segment[0].ToPoint( context ) ), Stroke, false );
				break;
			case SegmentType.QuadraticBezier:
				builder.QuadraticBezierTo( matrix.Transform( segment[0].ToPoint( context ) ), matrix.Transform( point = segment[1].ToPoint( context ) ), Stroke, false );
				break;
			case SegmentType.Bezier:
				builder.BezierTo( matrix.Transform( segment[0].ToPoint( context ) ), matrix.Transform( segment[1].ToPoint( context ) ), matrix.Transform( point = segment[2].ToPoint( context ) ), Stroke, false );
				break;
			case SegmentType.Arc:
				var size = segment[0];
				var angles = segment[1];

				// Radii come from the segment's first stored point, and start and swing angles
				// come from its second point via GetAngle. The matrix is passed instead of applied
				// here, because the radii and the current point are still untransformed.
				builder.ArcTo( ref point, new Size( size.X.GetValue( context ), size.Y.GetValue( context ) ), angles.X.GetAngle( context ), angles.Y.GetAngle( context ), matrix, Stroke, false );
				break;
			}
		}

		return builder.Close();
	}

	public Context Open()
	{
		return new Context( this );
	}

	#endregion

	#region IEnumerable

	public Enumerator GetEnumerator()
	{
		return new Enumerator( this );
	}

	IEnumerator<Segment> IEnumerable<Segment>.GetEnumerator()
	{
		return GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	#endregion

	#region Helpers

	/// <summary>
	/// segmentCount bounds enumeration instead of segments.Length, because Close may leave spare
	/// capacity in the arrays.
	/// </summary>
	int SegmentCount => segmentCount;
	SegmentType this[ int index ] => segments[ index ];

	AdjustPoint GetPoint( int index ) => points[ index ];

	#endregion
	#region Fields

	/// <summary>
	/// Null until Close assigns it; with segmentCount at 0, a path that was never closed enumerates
	/// nothing.
	/// </summary>
	SegmentType[] segments;

	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	int segmentCount;
	/// <summary>
	/// Points of all segments back to back. A segment's points start at the sum of the parameter
	/// counts of the segments before it.
	/// </summary>
	AdjustPoint[] points;
	int pointCount;

	#endregion

	#endregion

	#region Nested Classes

	/// <summary>
	/// View of one segment made of the owning path, the index of its first point and the raw kind
	/// byte including the closed flag.
	/// </summary>
	[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
	public readonly struct Segment : IFormattable
	{
		#region Instance

		#region Properties

		public SegmentType SegmentType { get; }
		/// <summary>
		/// Tested on the raw byte, because SegmentType has the flag masked off.
		/// </summary>
		public bool IsClosed => ( segmentType & IsClosedFlag ) != 0;

		/// <summary>
		/// index is relative to the segment's first point and is meaningful from 0 up to the kind's
		/// parameter count minus one.
		/// </summary>
		public AdjustPoint this[ int index ] => path.GetPoint( pointIndex + index );

		#endregion

		#region Methods

		internal Segment( AdjustPath path, int pointIndex, SegmentType segmentType )
		{
			this.path = path;
			this.pointIndex = pointIndex;
			this.segmentType = segmentType;
			// Masks off the closed flag so callers switch on the plain kind; for example, a closed
			// figure's byte 0x81 gives Figure.
			SegmentType = this.segmentType & SegmentTypeMask;
		}

		public override string ToString()
		{
			return ToString( null, null );
		}

		/// <summary>
		/// Arc segments keep their radii in the first point and their angles in the second, so they
		/// print as four named values.
		/// </summary>
		public string ToString( string format, IFormatProvider formatProvider )
		{
			switch( SegmentType )
			{
			case SegmentType.Figure:
				return string.Format( formatProvider, "moveTo {0}", this[ 0 ].ToString( format, formatProvider ) )
					+ ( IsClosed ? " close" : string.Empty );
			case SegmentType.Line:
				return string.Format( formatProvider, "lnTo {0}", this[ 0 ].ToString( format, formatProvider ) );
			case SegmentType.QuadraticBezier:
				return string.Format( formatProvider, "quadBezTo {0} {1}", this[ 0 ].ToString( format, formatProvider ),
					this[ 1 ].ToString( format, formatProvider ) );
			case SegmentType.Bezier:
				return string.Format( formatProvider, "cubicBezTo {0} {1} {2}", this[ 0 ].ToString( format, formatProvider ),
					this[ 1 ].ToString( format, formatProvider ), this[ 2 ].ToString( format, formatProvider ) );
			case SegmentType.Arc:
				var size = this[ 0 ];
				var angles = this[ 1 ];
				return string.Format( formatProvider, "arcTo wR={0} hR={1} stAng={2} swAng={3}",
					size.X.ToString( format, formatProvider ), size.Y.ToString( format, formatProvider ),
					angles.X.ToString( format, formatProvider ), angles.Y.ToString( format, formatProvider ) );
			default:
				throw new InvalidOperationException();
			}
		}

		#endregion

		#region Fields

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		readonly AdjustPath path;

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		readonly int pointIndex;

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		readonly SegmentType segmentType;

		#endregion

		#endregion
	}

	/// <summary>
	/// Struct enumerator returned by the public GetEnumerator, so foreach over an AdjustPath needs
	/// no boxed enumerator.
	/// </summary>
	public struct Enumerator : IEnumerator<Segment>
	{
		#region Instance

		#region Properties

		public Segment Current { get; private set; }

		#endregion

		#region Methods

		internal Enumerator( AdjustPath path )
		{
			this.path = path;
			segmentIndex = 0;
			pointIndex = 0;
			Current = default;
		}

		/// <summary>
		/// Builds Current from the point offset before advancing it, then adds the masked kind's
		/// parameter count. Masking keeps the closed flag out of the table index. For Figure, Line
		/// and Bezier the offsets are 0, 1 and 2, and a next segment would start at 5.
		/// </summary>
		public bool MoveNext()
		{
			if( segmentIndex < path.SegmentCount )
			{
				Current = new Segment( path, pointIndex, path[ segmentIndex ] );

				segmentIndex++;
				pointIndex += segmentParameterCount[ (byte) Current.SegmentType ];

				return true;
			}
		
			// After the last segment, Current is reset to a default Segment with no path.
			Current = default;
			return false;
		}

		public void Reset()
		{
			segmentIndex = 0;
			pointIndex = 0;
			Current = default;
		}

		#endregion

		#region Fields

		readonly AdjustPath path;

		int segmentIndex;
		int pointIndex;

		#endregion

		#endregion

		#region IDisposable

		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		object IEnumerator.Current => Current;

		#endregion
	}

	/// <summary>
	/// Builder for an AdjustPath. It starts from a copy of the path's current settings and fresh
	/// four-slot arrays, and each setter or append returns the builder itself, so calls chain until
	/// Close.
	/// </summary>
	public sealed class Context
	{
		#region Instance

		#region Methods

		internal Context( AdjustPath path )
		{
			this.path = path;
			width = this.path.Width;
			height = this.path.Height;
			fill = this.path.Fill;
			stroke = this.path.Stroke;
			extrusionAllowed = this.path.ExtrusionAllowed;
		}

		public Context SetWidth( long value )
		{
			width = value;
			return this;
		}

		public Context SetHeight( long value )
		{
			height = value;
			return this;
		}

		public Context SetFill( AdjustPathFillMode value )
		{
			fill = value;
			return this;
		}

		public Context SetStroke( bool value )
		{
			stroke = value;
			return this;
		}

		public Context SetExtrusionAllowed( bool value )
		{
			extrusionAllowed = value;
			return this;
		}

		/// <summary>
		/// Remembers this segment's index so CloseFigure can mark it later. A figure stores one
		/// point, its start.
		/// </summary>
		public Context BeginFigure( AdjustPoint startPoint )
		{
			currentFigureSegmentIndex = segmentCount;

			EnsureSegmentCapacity( 1 );
			segments[ segmentCount++ ] = SegmentType.Figure;

			EnsurePointCapacity( 1 );
			points[ pointCount++ ] = startPoint;

			return this;
		}

		/// <summary>
		/// Must follow BeginFigure: before any figure the remembered index is -1, and the write
		/// throws IndexOutOfRangeException. Only the most recent figure is marked, and marking it
		/// again changes nothing.
		/// </summary>
		public Context CloseFigure()
		{
			segments[ currentFigureSegmentIndex ] |= IsClosedFlag;
			return this;
		}

		public Context LineTo( AdjustPoint endPoint )
		{
			EnsureSegmentCapacity( 1 );
			segments[ segmentCount++ ] = SegmentType.Line;

			EnsurePointCapacity( 1 );
			points[ pointCount++ ] = endPoint;

			return this;
		}

		public Context QuadraticBezierTo( AdjustPoint controlPoint, AdjustPoint endPoint )
		{
			EnsureSegmentCapacity( 1 );
			segments[ segmentCount++ ] = SegmentType.QuadraticBezier;

			EnsurePointCapacity( 2 );
			points[ pointCount ] = controlPoint;
			points[ pointCount + 1 ] = endPoint;
			pointCount += 2;

			return this;
		}

		public Context BezierTo( AdjustPoint controlPoint1, AdjustPoint controlPoint2, AdjustPoint endPoint )
		{
			EnsureSegmentCapacity( 1 );
			segments[ segmentCount++ ] = SegmentType.Bezier;

			EnsurePointCapacity( 3 );
			points[ pointCount ] = controlPoint1;
			points[ pointCount + 1 ] = controlPoint2;
			points[ pointCount + 2 ] = endPoint;
			pointCount += 3;

			return this;
		}

		/// <summary>
		/// Packs the two radii into one point and the two angles into another, the layout that
		/// ToPath and Segment.ToString read back.
		/// </summary>
		public Context ArcTo( AdjustValue widthRadius, AdjustValue heightRadius, AdjustValue startAngle, AdjustValue swingAngle )
		{
			EnsureSegmentCapacity( 1 );
			segments[ segmentCount++ ] = SegmentType.Arc;

			EnsurePointCapacity( 2 );
			points[ pointCount ] = new AdjustPoint( widthRadius, heightRadius );
			points[ pointCount + 1 ] = new AdjustPoint( startAngle, swingAngle );
			pointCount += 2;

			return this;
		}

		/// <summary>
		/// Trims both arrays, then gives them to the path by reference, so the path and this
		/// builder share them afterwards. The path's earlier segments are dropped.
		/// </summary>
		public AdjustPath Close()
		{
			TrimSegmentExcess();
			TrimPointExcess();

			path.Width = width;
			path.Height = height;
			path.Fill = fill;
			path.Stroke = stroke;
			path.ExtrusionAllowed = extrusionAllowed;

			path.segments = segments;
			path.segmentCount = segmentCount;
			path.points = points;
			path.pointCount = pointCount;

			return path;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Grows to double the length, or to exactly the needed count if that is larger. For
		/// example, length 4, count 4 and three more entries give length 8.
		/// </summary>
		void EnsureSegmentCapacity( int addCount )
		{
			var minCount = segmentCount + addCount;

			if( segments.Length < minCount )
			{
				var capacity = segments.Length * 2;

				if( capacity < minCount ) capacity = minCount;
				Array.Resize( ref segments, capacity );
			}
		}

		void EnsurePointCapacity( int addCount )
		{
			var minCount = pointCount + addCount;

			if( points.Length < minCount )
			{
				var capacity = points.Length * 2;

				if( capacity < minCount ) capacity = minCount;
				Array.Resize( ref points, capacity );
			}
		}

		/// <summary>
		/// Shrinks to the exact count only when less than 90 percent of the length is used. For
		/// example, 5 of 8 trims to 5, while 7 of 8 or 4 of 4 keeps the array.
		/// </summary>
		void TrimSegmentExcess()
		{
			if( segmentCount < (int) ( segments.Length * 0.9 ) ) Array.Resize( ref segments, segmentCount );
		}

		void TrimPointExcess()
		{
			if( pointCount < (int) ( points.Length * 0.9 ) ) Array.Resize( ref points, pointCount );
		}

		#endregion

		#region Fields

		readonly AdjustPath path;

		long width;
		long height;
		AdjustPathFillMode fill;
		bool stroke;
		bool extrusionAllowed;

		SegmentType[] segments = new SegmentType[ 4 ];
		int segmentCount;
		AdjustPoint[] points = new AdjustPoint[ 4 ];
		int pointCount;

		/// <summary>
		/// -1 means that no figure has been begun yet.
		/// </summary>
		int currentFigureSegmentIndex = -1;

		#endregion

		#endregion
	}

	#endregion
}
