/*
 * Offsets groups of closed polygons and open polylines by a distance, building outlines with
 * miter, square, bevel or round joins and butt, square, round or joined ends. Paths added with
 * AddPath or AddPaths stay queued as groups until ClearPaths. Execute runs ExecuteInternal, which
 * offsets every group into offsetPaths, and then unions those through a PathRenderer into the
 * caller's solution with a fill sign chosen by the first group's orientation. groupDelta, the
 * round-step values and the normals buffer are fields shared by all helpers, so one instance must
 * not run two offsets at once. An optional DeltaFunction replaces the fixed delta with a
 * per-vertex value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
///  Offsets open and closed paths.
/// </summary>
internal sealed class PathOffsetter
{
	/// <summary>
	/// Creates a path offsetter.
	/// </summary>
	/// <param name="miterLimit">miter limit.</param>
	/// <param name="arcTolerance">arc tolerance.</param>
	/// <param name="reverseSolution">initial value of the reverse solution setting.</param>
	/// <param name="preserveCollinear">initial value of the preserve collinear setting.</param>
	public PathOffsetter( double miterLimit = 2d, double arcTolerance = 0d, bool reverseSolution = false,
	            bool preserveCollinear = false )
	{
		SetMiterLimit( miterLimit );
		SetArcTolerance( arcTolerance );
		SetFixOrientation( true );
		SetReverseSolution( reverseSolution );
		SetPreserveCollinear( preserveCollinear );
		SolutionTree = null;
	}

	/// <summary>
	/// An offset whose magnitude is below this is treated as zero at a vertex or cap, which then
	/// emits the source point unchanged.
	/// </summary>
	private static readonly double Tolerance = 1E-12;

	public double GetArcTolerance()
	{
		return arcTolerance;
	}

	public void SetArcTolerance( double value )
	{
		arcTolerance = value;
	}

	public bool GetFixOrientation()
	{
		return fixOrientation;
	}

	public void SetFixOrientation( bool value )
	{
		fixOrientation = value;
	}

	public double GetMiterLimit()
	{
		return miterLimit;
	}

	public void SetMiterLimit( double value )
	{
		miterLimit = value;
	}

	public bool GetReverseSolution()
	{
		return reverseSolution;
	}

	public void SetReverseSolution( bool value )
	{
		reverseSolution = value;
	}

	public bool GetPreserveCollinear()
	{
		return preserveCollinear;
	}

	public void SetPreserveCollinear( bool value )
	{
		preserveCollinear = value;
	}

	public DeltaFunction DeltaCallback
	{
		get { return deltaCallback; }
		set { deltaCallback = value; }
	}

	public GeometryWriter.PolyTree SolutionTree
	{
		get { return solutionTree; }
		set { solutionTree = value; }
	}

	public void ClearPaths()
	{
		// Removes queued groups only; the settings, the callback and SolutionTree are kept.
		groups.Clear();
	}

	/// <summary>
	///  Adds a single path for offsetting.
	/// </summary>
	/// <param name="pointsToAdd">Points of the path.</param>
	/// <param name="joinType">Type of join.</param>
	/// <param name="endType">Type of end.</param>
	public void AddPath( ElementList2 pointsToAdd, CornerJoinStyle joinType, StrokeCapStyle endType )
	{
		// An empty path is ignored; otherwise it becomes a one-entry group.
		if( pointsToAdd.Count == 0 ) return;
		var contour = new Contours( 1 )
		{
			pointsToAdd
		};
		AddPaths( contour, joinType, endType );
	}

	public void AddPaths( Contours contourList, CornerJoinStyle joinType, StrokeCapStyle endType )
	{
		// Each call adds a separate group with its own join and end style, and orientation is
		// later judged per group.
		if( contourList.Count == 0 ) return;
		groups.Add( new PathGroup( contourList, joinType, endType ) );
	}

	private void ExecuteInternal( double delta )
	{
		// offsetPaths is cleared on every run, so output never carries over between Execute calls.
		offsetPaths.Clear();

		if( groups.Count == 0 ) return;

		// Offsets below 0.5 in magnitude copy the input paths through unchanged, with no joins or
		// caps, even when a DeltaCallback is set.
		if( Math.Abs( delta ) < 0.5 )
		{
			// almost zero offset ...
			foreach( PathGroup poly in groups )
			foreach( ElementList2 p in poly.inputPaths )
				offsetPaths.Add( p );
		}
		else
		{
			// set some globals ...
			baseDelta = delta;
			// OffsetPoint compares this with dot + 1. A miter limit of 1 or less gives 2, which a
			// dot product of unit normals (at most 1) can never exceed, so default joins then
			// become squares except at concave or nearly flat corners.
			miterThreshold = GetMiterLimit() <= 1 ? 2.0 : 2.0 / GeometryScaler.aqlm( GetMiterLimit() );

			foreach( PathGroup poly in groups )
				DoGroupOffset( poly );
		}
	}

	/// <summary>
	///  Offsets all the paths previously added with <see cref = "AddPath" /> and stores the result in the solution.
	/// </summary>
	/// <param name="delta">
	///  If delta is negative, edges will be offset towards the polygons’
	///  interiors. If delta is positive, edges will be offset away from the polygon interiors.
	/// </param>
	/// <param name="solution">Receives the offset contours.</param>
	public void Execute( double delta, Contours solution )
	{
		// The solution is cleared first, so an empty group list yields an empty solution.
		solution.Clear();
		ExecuteInternal( delta );

		if( groups.Count == 0 ) return;

		PathRenderer clipper = new PathRenderer();
		// Only groups[0] is consulted here and for the fill sign below: when its polygons were
		// found reversed, the reverse flag is inverted and the union uses the Negative fill
		// instead of Positive.
		clipper.yzd( GetReverseSolution() != groups[ 0 ].isReversed );
		clipper.yzf( GetPreserveCollinear() );

		// The renderer takes SolutionTree as its state, which stays null unless a caller sets it.
		clipper.CurrentState = SolutionTree;

		clipper.AddSubject( offsetPaths );

		if( groups[ 0 ].isReversed )
			clipper.Render( SourceShape.Union, ClipShape.Negative, solution );
		else
			clipper.Render( SourceShape.Union, ClipShape.Positive, solution );
	}

	public void Execute( double delta, SolutionSink solution )
	{
		// Follows the Contours overload step for step, except that the sink's cesy() is called in
		// place of Clear.
		solution.cesy();
		ExecuteInternal( delta );

		if( groups.Count == 0 ) return;

		PathRenderer clipper = new PathRenderer();
		clipper.yzd( GetReverseSolution() != groups[ 0 ].isReversed );
		clipper.yzf( GetPreserveCollinear() );

		clipper.CurrentState = SolutionTree;
		
		clipper.AddSubject( offsetPaths );

		if( groups[ 0 ].isReversed )
			clipper.Render( SourceShape.Union, ClipShape.Negative, solution );
		else
			clipper.Render( SourceShape.Union, ClipShape.Positive, solution );
	}

	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	internal static PointValue GetUnitNormal( ContourPoint3 pt1, ContourPoint3 pt2 )
	{
		// Returns the edge direction turned a quarter to (dy, -dx) and scaled to length 1; a
		// zero-length edge yields the default zero vector. Example: (0,0) to (3,4) has direction
		// (0.6, 0.8) and normal (0.8, -0.6).
		double dx = pt2.cetc - pt1.cetc;
		double dy = pt2.cetd - pt1.cetd;
		if( dx == 0d && dy == 0d ) return default( PointValue );
		double f = 1.0 / Math.Sqrt( dx * dx + dy * dy );
		dx *= f;
		dy *= f;
		return new PointValue( dy, -dx, 0 );
	}

	public void Execute( DeltaFunction function, Contours solution )
	{
		// The callback stays set afterwards, so later Execute(double, ...) calls also use
		// per-vertex deltas; the fixed delta of 1 only has to pass the 0.5 pass-through test.
		DeltaCallback = function;
		Execute( 1, solution );
	}

	private static void GetBoundsAndLowestPath( Contours edgeArray, out int i, out LongRect rec )
	{
		// Reports the path holding the point with the largest Y, taking a smaller X among equal Y,
		// or -1 when no point qualifies; the rectangle grows from the starting values
		// LongRect(false) sets.
		rec = new LongRect( false );
		long ida = long.MinValue;
		i = -1;
		for( int l = 0; l < edgeArray.Count; l++ )
		{
			foreach( ContourPoint3 pt in edgeArray[ l ] )
			{
				// A point that raises maxY skips the minY test because of the else-if, and each
				// point updates at most one X bound the same way.
				if( pt.cetd >= rec.maxY )
				{
					if( pt.cetd > rec.maxY || pt.cetc < ida )
					{
						i = l;
						ida = pt.cetc;
						rec.maxY = pt.cetd;
					}
				}
				else if( pt.cetd < rec.minY )
				{
					rec.minY = pt.cetd;
				}

				if( pt.cetc > rec.cchi )
					rec.cchi = pt.cetc;
				else if( pt.cetc < rec.minX ) rec.minX = pt.cetc;
			}
		}
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static PointValue Translate( PointValue point, double x, double y )
	{
		return new PointValue( point.x + x, point.y + y, point.tag );
	}

	/// <summary>
	/// Mirrors a through b as b + (b - a) and keeps a's tag. Example: a (1,1) and b (3,2) give
	/// (5,3).
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static PointValue Reflect( PointValue a, PointValue b )
	{
		return new PointValue( b.x + ( b.x - a.x ), b.y + ( b.y - a.y ), a.tag );
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static bool AlmostZero( double a, double b )
	{
		return Math.Abs( a ) < b;
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static double Hypotenuse( double x, double y )
	{
		return Math.Sqrt( Math.Pow( x, 2 ) + Math.Pow( y, 2 ) );
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static PointValue NormalizeVector( PointValue a )
	{
		// Vectors shorter than 0.001 collapse to the zero vector, so opposite inputs to
		// GetAverageUnitVector also give zero.
		double mag = Hypotenuse( a.x, a.y );

		if( AlmostZero( mag, 0.001 ) ) return new PointValue( 0, 0, 0 );

		double invMag = 1 / mag;
		return new PointValue( a.x * invMag, a.y * invMag, 0 );
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static PointValue GetAverageUnitVector( PointValue a, PointValue b )
	{
		return NormalizeVector( new PointValue( a.x + b.x, a.y + b.y, 0 ) );
	}
	
	/// <summary>
	/// Intersects line l1-l2 with line p1-p2 in slope-intercept form, treating a line as vertical
	/// when bjkf accepts its x difference; parallel or both-vertical lines return (0,0). Example:
	/// (0,0)-(2,2) and (0,2)-(2,0) have slopes 1 and -1 and intercepts 0 and 2, so x = 2 / 2 = 1
	/// and the result is (1,1).
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private static PointValue IntersectPoint( PointValue l1, PointValue l2, PointValue p1, PointValue p2 )
	{
		// calculate intersection normalized-stroke <-> baseline
		double m1, t1, m2, t2, xi, ym1, ym2;
		if( NumericUtils.bjkf( l1.x - l2.x ) )
		{
			if( NumericUtils.bjkf( p1.x - p2.x ) ) return new PointValue( 0, 0, 0 );
			m2 = ( p2.y - p1.y ) / ( p2.x - p1.x );
			ym2 = p1.y - m2 * p1.x;
			return new PointValue( l1.x, m2 * l1.x + ym2, 0 );
		}

		if( NumericUtils.bjkf( p1.x - p2.x ) )
		{
			m1 = ( l2.y - l1.y ) / ( l2.x - l1.x );
			ym1 = l1.y - m1 * l1.x;
			return new PointValue( p1.x, m1 * p1.x + ym1, 0 );
		}

		m1 = ( l2.y - l1.y ) / ( l2.x - l1.x );
		ym1 = l1.y - m1 * l1.x;

		m2 = ( p2.y - p1.y ) / ( p2.x - p1.x );
		ym2 = p1.y - m2 * p1.x;

		if( NumericUtils.bjkf( m1 - m2 ) ) return new PointValue( 0, 0, 0 );

		t1 = ym2 - ym1;
		t2 = m1 - m2;
		xi = t1 / t2;
		return new PointValue( xi, m1 * xi + ym1, 0 );
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private ContourPoint3 GetPerpendicular( ContourPoint3 ipBase, PointValue vn )
	{
		// Moves the point along the unit vector by groupDelta, so the sign of groupDelta picks the
		// side; the third coordinate cete is kept.
		return new ContourPoint3( ipBase.cetc + vn.x * groupDelta, ipBase.cetd + vn.y * groupDelta,
		            ipBase.cete );
	}
	
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private PointValue GetPerpendicularValue( ContourPoint3 ip, PointValue vn )
	{
		return new PointValue( ip.cetc + vn.x * groupDelta, ip.cetd + vn.y * groupDelta, ip.cete );
	}
	
	/// <summary>
	/// j == k marks a path end: two points go on opposite sides of the vertex along normal j at
	/// distance |groupDelta|, ending the stroke flush. Otherwise the vertex is offset along the
	/// incoming normal k, then along the outgoing normal j, cutting the corner with one straight
	/// segment. Both points get 0 as their third coordinate.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void DoBevel( PathGroup poly, ElementList2 p, int j, int k )
	{
		ContourPoint3 o, s;
		if( j == k )
		{
			// offset each normal by amount
			double mAmount = Math.Abs( groupDelta );
			o = new ContourPoint3( p[ j ].cetc - mAmount * normals[ j ].x,
			                          p[ j ].cetd - mAmount * normals[ j ].y, 0 );

			s = new ContourPoint3( p[ j ].cetc + mAmount * normals[ j ].x,
			                          p[ j ].cetd + mAmount * normals[ j ].y, 0 );
		}
		else
		{
			// offset each normal by amount
			o = new ContourPoint3(
				p[ j ].cetc + groupDelta * normals[ k ].x,
				p[ j ].cetd + groupDelta * normals[ k ].y, 0 );

			s = new ContourPoint3(
				p[ j ].cetc + groupDelta * normals[ j ].x,
				p[ j ].cetd + groupDelta * normals[ j ].y, 0 );
		}

		poly.outputPath.Add( o );
		poly.outputPath.Add( s );
	}
	
	/// <summary>
	/// vn points away from the corner. For an end it is the normal turned back against the edge
	/// direction; for a joint it is the average of the incoming edge direction and the reversed
	/// outgoing direction. The square's outer edge is the line through vbsn, |groupDelta| beyond
	/// the vertex along vn and perpendicular to it. Intersecting that line with the offset edge
	/// gives one corner, and its mirror through vbsn gives the other, both tagged like the vertex.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void DoSquare( PathGroup poly, ElementList2 p, int j, int k )
	{
		PointValue vn;
		if( j == k )
		{
			// single normal
			vn = new PointValue( normals[ j ].y, -normals[ j ].x, 0 );
		}
		else
		{
			// average of the two normals
			vn = GetAverageUnitVector( new PointValue( -normals[ k ].y, normals[ k ].x, 0 ),
			               new PointValue( normals[ j ].y, -normals[ j ].x, 0 ) );
		}

		// find our main line
		double mAmount = Math.Abs( groupDelta );
		PointValue p0 = new PointValue( p[ j ] );
		var vbsn = Translate( p0, mAmount * vn.x, mAmount * vn.y );

		// first, find left and right points
		var l1 = Translate( vbsn, groupDelta * vn.y, groupDelta * -vn.x );
		var r1 = Translate( vbsn, groupDelta * -vn.y, groupDelta * vn.x );

		// get our second points
		PointValue spn = GetPerpendicularValue( p[ k ], normals[ k ] );

		if( j == k )
		{
			// single point ..
			// so generate the intersection line
			var pj1 = new PointValue( spn.x + vn.x * groupDelta, spn.y + vn.y * groupDelta, 0 );
			var h = IntersectPoint( l1, r1, spn, pj1 );

			h.tag = p0.tag;

			poly.outputPath.Add( new ContourPoint3( Reflect( h, vbsn ) ) );
			poly.outputPath.Add( new ContourPoint3( h ) );
		}
		else
		{
			var ip1 = GetPerpendicularValue( p[ j ], normals[ k ] );

			var h = IntersectPoint( l1, r1, spn, ip1 );

			h.tag = p0.tag;
			poly.outputPath.Add( new ContourPoint3( h ) );
			poly.outputPath.Add( new ContourPoint3( Reflect( h, vbsn ) ) );
		}
	}

	/// <summary>
	/// Places one miter point at the vertex plus (nk + nj) * groupDelta / (1 + dot). Example: at a
	/// right angle dot is 0, so normals (1,0) and (0,1) with delta 2 give offset (2,2), the outer
	/// corner; for collinear edges dot is 1 and the result is one normal times delta.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void DoMiter( PathGroup poly, ElementList2 src, int j, int k, double r )
	{
		double mAmount = groupDelta / ( r + 1 );
		poly.outputPath.Add( new ContourPoint3(
		                           src[ j ].cetc + ( normals[ k ].x + normals[ j ].x ) * mAmount,
		                           src[ j ].cetd + ( normals[ k ].y + normals[ j ].y ) * mAmount, src[ j ].cete ) );
	}

	/// <summary>
	/// Emits an arc from the vertex offset along normal k to the vertex offset along normal j,
	/// rotating by the precomputed step angle; rat is the turn in radians, π for a cap. With a
	/// DeltaCallback, the step values are recomputed here from the current groupDelta, because
	/// DoGroupOffset precomputes them only when there is no callback.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void DoRound( PathGroup poly, ElementList2 p, int j, int k, double rat )
	{
		double mAmount = Math.Abs( groupDelta );
		double steps;
		if( DeltaCallback != null )
		{
			// set roundRadius to radius of circle offset (blur)
			double roundRadius = GetArcTolerance() > 0.01
				                     ? GetArcTolerance()
				                     : ( Math.Log10( 2 + mAmount ) * 0.25 ); //empirical!

			steps = Math.PI / Math.Acos( 1 - roundRadius / mAmount );
			// result = (2xPI / steps)
			stepSin = Math.Sin( ( 2 * Math.PI ) / steps );
			stepCos = Math.Cos( ( 2 * Math.PI ) / steps );
			// determines whether to reverse function
			if( groupDelta < 0 ) stepSin = -stepSin;
			// steps per radian
			stepsPerRadian = steps / ( 2 * Math.PI );
		}

		//offset the original vertex delta units along unit vector
		var ip = p[ j ];
		PointValue vn = new PointValue( normals[ k ].x * groupDelta,
		                           normals[ k ].y * groupDelta, 0 );

		// determine if single point
		if( j == k ) vn.Negate();

		poly.outputPath.Add( new ContourPoint3( ip.cetc + vn.x, ip.cetd + vn.y, ip.cete ) );

		// rotate normal points around (our unit circle)
		int stepCount = ( int )Math.Ceiling( stepsPerRadian * Math.Abs( rat ) );
		// Adds stepCount - 1 intermediate points, so with the start and end points the arc has
		// stepCount + 1 points.
		for( int c = 1; c < stepCount; c++ )
		{
			vn = new PointValue( ( vn.x * stepCos ) - stepSin * vn.y,
			                           ( vn.x * stepSin ) + ( vn.y * stepCos ), 0 );
			poly.outputPath.Add( new ContourPoint3( ip.cetc + vn.x, ip.cetd + vn.y, ip.cete ) );
		}

		// offset the original vertex delta units along unit vector
		poly.outputPath.Add( GetPerpendicular( ip, normals[ j ] ) );
	}
	
	/// <summary>
	/// Stores one unit normal per vertex for the edge to the next vertex, the last one wrapping to
	/// the first, so normals[i] is the outgoing normal at vertex i. DoGroupOffset calls it only
	/// with two or more points.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void BuildNormals( ElementList2 a )
	{
		int capacity = a.Count;
		normals.Clear();
		normals.Capacity = capacity;


		for( int i = 0; i < capacity - 1; i++ )
			normals.Add( GetUnitNormal( a[ i ], a[ i + 1 ] ) );
		
		// close the loop
		normals.Add( GetUnitNormal( a[ capacity - 1 ], a[ 0 ] ) );
	}

	/// <summary>
	/// Emits the geometry for vertex j, where k is the previous vertex, so normals[k] belongs to
	/// the incoming edge and normals[j] to the outgoing one; it then sets k to j for the next call.
	/// The cross product's sign gives the turn direction and the dot product how sharp the turn is.
	/// </summary>
	private void OffsetPoint( PathGroup poly, ElementList2 p, int j, ref int k )
	{
		// cross product
		double cross = NumericUtils.bjkg( normals[ j ], normals[ k ] );
		// dot product
		double dot = NumericUtils.bjkh( normals[ j ], normals[ k ] );

		// Clamped into [-1, 1] before Atan2 uses it for round joins.
		if( cross > 1.0 )
			cross = 1.0;
		else if( cross < -1.0 ) cross = -1.0;

		if( DeltaCallback != null )
		{
			// Per-vertex delta from the callback, negated for reversed groups to match the sign
			// handling of baseDelta.
			groupDelta = DeltaCallback( p, normals, j, k );

			if( poly.isReversed ) groupDelta = -groupDelta;
		}

		if( Math.Abs( groupDelta ) < Tolerance )
		{
			// negligible offset, keep the original vertex
			poly.outputPath.Add( p[ j ] );
			// This early return skips the k = j update below, so the next vertex still pairs with
			// the older previous vertex.
			return;
		}

		//offsetting with concave edge
		if( dot > -0.99 && cross * groupDelta < 0 )
		{
			poly.outputPath.Add( GetPerpendicular( p[ j ], normals[ k ] ) );
			poly.outputPath.Add( p[ j ] );
			poly.outputPath.Add( GetPerpendicular( p[ j ], normals[ j ] ) );
		}
		// almost flat segment
		else if( dot > 0.999 )
		{
			DoMiter( poly, p, j, k, dot );
		}
		else if( joinStyle == default( CornerJoinStyle ) )
		{
			if( dot > miterThreshold - 1 )
				DoMiter( poly, p, j, k, dot );
			else
				DoSquare( poly, p, j, k );
		}
		else if( dot > 0.99 || joinStyle == CornerJoinStyle.Bevel )
		{
			DoBevel( poly, p, j, k );
		}
		else if( joinStyle == CornerJoinStyle.Round )
			DoRound( poly, p, j, k, Math.Atan2( cross, dot ) );
		else
			DoSquare( poly, p, j, k );

		k = j;
	}

	/// <summary>
	/// Offsets a closed path: k starts at the last vertex so the first vertex joins with the
	/// closing edge, and the finished outline is appended to the group's outputs.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void OffsetPolygon( PathGroup poly, ElementList2 p )
	{
		// When the sign of aqkm differs from the delta's sign, the path is dropped without output
		// once twice |groupDelta| exceeds its bounds' width or height. Example: delta -5 with an
		// 8-unit-wide path gives 10 > 8, so nothing is added.
		if( ( GeometryScaler.aqkm( p ) < 0 ) != ( groupDelta < 0 ) )
		{
			LongRect r = GeometryScaler.aqlk( p );
			double radius = Math.Abs( groupDelta ) * 2;
			if( radius > r.GetWidth() || radius > r.GetHeight() )
				return;
		}

		poly.outputPath = new ElementList2( 0 );

		int len = p.Count;
		int k = len - 1;
		for( int j = 0; j < len; j++ )
			OffsetPoint( poly, p, j, ref k );

		poly.outputPaths.Add( poly.outputPath );
	}

	/// <summary>
	/// Produces two outlines for a joined open path: one from p with the normals already built,
	/// then one from the path GeometryScaler.aqli returns, with normals rebuilt because the buffer
	/// must match the path being offset. Either call may add nothing if OffsetPolygon drops its
	/// path.
	/// </summary>
	[MethodImpl( MethodImplOptions.AggressiveInlining )]
	private void OffsetOpenJoined( PathGroup poly, ElementList2 p )
	{
		OffsetPolygon( poly, p );

		p = GeometryScaler.aqli( p );
		BuildNormals( p );

		OffsetPolygon( poly, p );
	}

	/// <summary>
	/// Builds one closed outline around an open path: a start cap at vertex 0, the forward side's
	/// joins at vertices 1 to j - 1, an end cap at j, then the joins back along the other side.
	/// When set, the callback is asked for the cap deltas with (0, 0) and (j, j).
	/// </summary>
	private void OffsetOpenPath( PathGroup poly, ElementList2 p )
	{
		poly.outputPath = new ElementList2( 0 );

		int j = p.Count - 1;

		int k;

		if( DeltaCallback != null )
		{
			groupDelta = DeltaCallback( p, normals, 0, 0 );
		}

		if( Math.Abs( groupDelta ) < Tolerance )
		{
			poly.outputPath.Add( p[ 0 ] );
		}
		else
		{
			switch( capStyle )
			{
				case StrokeCapStyle.Butt:
					DoBevel( poly, p, 0, 0 );
					break;
				case StrokeCapStyle.Round:
					DoRound( poly, p, 0, 0, Math.PI );
					break;
				default:
					DoSquare( poly, p, 0, 0 );
					break;
			}
		}

		// middle segment(s)
		int previous = 0;
		for( k = 1; k < j; k++ )
			OffsetPoint( poly, p, k, ref previous );

		// reverse normals for the way back
		for( k = j; k > 0; k-- )
		{
			// normals[k] becomes the negated normal of edge k-1, the outgoing normal when walking
			// backward from k; normals[0] then copies normals[j] so the first backward join, whose
			// previous index is 0, continues straight from the end cap.
			normals[ k ] = new PointValue( -normals[ k - 1 ].x, -normals[ k - 1 ].y, 0 );
		}

		normals[ 0 ] = normals[ j ];

		if( DeltaCallback != null )
		{
			groupDelta = DeltaCallback( p, normals, j, j );
		}

		if( Math.Abs( groupDelta ) < Tolerance )
		{
			poly.outputPath.Add( p[ j ] );
		}
		else
		{
			switch( capStyle )
			{
				case StrokeCapStyle.Butt:
					DoBevel( poly, p, j, j );
					break;
				case StrokeCapStyle.Round:
					DoRound( poly, p, j, j, Math.PI );
					break;
				default:
					DoSquare( poly, p, j, j );
					break;
			}
		}

		// back along the other side
		previous = 0;
		for( k = j; k > 0; k-- )
			OffsetPoint( poly, p, k, ref previous );

		poly.outputPaths.Add( poly.outputPath );
	}

	/// <summary>
	/// Sets the group's delta and orientation, precomputes round steps, then offsets every path in
	/// the group and moves its outputs into offsetPaths.
	/// </summary>
	private void DoGroupOffset( PathGroup poly )
	{
		ElementList2 p;
		// Groups with the default cap style are closed polygons: the orientation of the path
		// holding the extreme point decides isReversed, and a reversed group flips the delta's
		// sign.
		if( poly.capStyle == default( StrokeCapStyle ) )
		{
			// closed paths
			int minPathIdx;
			LongRect extreme;
			GetBoundsAndLowestPath( poly.inputPaths, out minPathIdx, out extreme );
			if( minPathIdx < 0 ) return;

			double fMinDir = GeometryScaler.aqkm( poly.inputPaths[ minPathIdx ] );
			poly.isReversed = fMinDir < 0;

			if( poly.isReversed )
				groupDelta = -baseDelta;
			else
				groupDelta = baseDelta;
		}
		else
		{
			// open paths ..
			poly.isReversed = false;
			// Open paths take half of |baseDelta| on each side, so a delta of 4 gives 2 units
			// either side, 4 across.
			groupDelta = Math.Abs( baseDelta ) * 0.5;
		}

		double absDelta = Math.Abs( groupDelta );
		joinStyle = poly.joinStyle;
		capStyle = poly.capStyle;

		// Round step values are computed once per group only without a callback; otherwise DoRound
		// computes them for each vertex.
		if( DeltaCallback == null && ( poly.joinStyle == CornerJoinStyle.Round || poly.capStyle == StrokeCapStyle.Round ) )
		{
			// set roundRadius to radius of circle offset (blur)
			double roundRadius = GetArcTolerance() > 0.01 ? GetArcTolerance() : ( Math.Log10( 2 + absDelta ) * 0.25 ); //empirical!

			// Example: delta 10 with arc tolerance 0 gives roundRadius = log10(12) * 0.25 ≈ 0.270,
			// steps = π / acos(0.973) ≈ 13.5 per circle and stepsPerRadian ≈ 2.15, so a
			// half-circle cap takes ceil(6.75) = 7 steps.
			double steps = Math.PI / Math.Acos( 1 - roundRadius / absDelta );

			stepSin = Math.Sin( ( 2 * Math.PI ) / steps );
			stepCos = Math.Cos( ( 2 * Math.PI ) / steps );
			// determines whether to reverse function
			if( groupDelta < 0 ) stepSin = -stepSin;

			// steps per radian
			stepsPerRadian = steps / ( 2 * Math.PI );
		}

		// Joined and Polygon paths are passed to aqlp as closed.
		bool closed = poly.capStyle == StrokeCapStyle.Joined || poly.capStyle == StrokeCapStyle.Polygon;

		foreach( ElementList2 path in poly.inputPaths )
		{
			p = GeometryScaler.aqlp( path, closed );
			int len = p.Count;

			if( len == 0 ) continue;
			// Closed polygons need at least three points; shorter ones are skipped.
			if( len < 3 && capStyle == default( StrokeCapStyle ) ) continue;

			// A single point of an open path becomes a circle of radius |delta| for round caps, or
			// otherwise a square reaching ceil(groupDelta) to each side, and bjkd applies the
			// point's cete value. Example: groupDelta 2.3 gives a half-size of 3, a 6-unit square.
			if( len == 1 )
			{
				poly.outputPath = new ElementList2( 0 );
				switch( poly.capStyle )
				{
					case StrokeCapStyle.Round:
						double r = absDelta;
						int steps =
							( int )
							Math.Ceiling( stepsPerRadian * 2 * Math.PI );

						poly.outputPath = GeometryScaler.aqmd( p[ 0 ], r, r, steps );
						poly.outputPath = NumericUtils.bjkd( poly.outputPath, p[ 0 ].cete );
						break;
					default:
						int delta = ( int )Math.Ceiling( groupDelta );
						LongRect point = new LongRect( p[ 0 ].cetc - delta, p[ 0 ].cetd - delta, p[ 0 ].cetc + delta,
						                     p[ 0 ].cetd + delta );
						poly.outputPath = point.GetCorners();
						poly.outputPath = NumericUtils.bjkd( poly.outputPath, p[ 0 ].cete );
						break;
				}

				poly.outputPaths.Add( poly.outputPath );
			}
			else
			{
				// A two-point joined path is offset as an open path with round or square caps;
				// capStyle is restored from the group after each path.
				if( len == 2 && poly.capStyle == StrokeCapStyle.Joined )
				{
					if( poly.joinStyle == CornerJoinStyle.Round ) capStyle = StrokeCapStyle.Round;
					else capStyle = StrokeCapStyle.Square;
				}

				BuildNormals( p );

				if( capStyle == default( StrokeCapStyle ) )
					OffsetPolygon( poly, p );
				else if( capStyle == StrokeCapStyle.Joined )
					OffsetOpenJoined( poly, p );
				else
					OffsetOpenPath( poly, p );

				capStyle = poly.capStyle;
			}
		}

		// Outputs move to offsetPaths and the group's list is emptied, so a later Execute does not
		// emit them twice.
		offsetPaths.AddRange( poly.outputPaths );
		poly.outputPaths.Clear();
	}

	/// <summary>
	/// Queued groups, kept across Execute calls until ClearPaths.
	/// </summary>
	private readonly List<PathGroup> groups = new List<PathGroup>();
	/// <summary>
	/// Scratch normals for the path being offset, rebuilt by BuildNormals and rewritten by
	/// OffsetOpenPath.
	/// </summary>
	private readonly ShapeGeometry normals = new ShapeGeometry( 0 );

	/// <summary>
	/// Offset for the current group, or for the current vertex when the callback is set; its sign
	/// selects the side.
	/// </summary>
	private double groupDelta;
	private double baseDelta;
	/// <summary>
	/// Set only when ExecuteInternal actually offsets.
	/// </summary>
	private double miterThreshold;
	/// <summary>
	/// Rotation values used by DoRound, set by DoGroupOffset or by DoRound itself.
	/// </summary>
	private double stepsPerRadian;
	private double stepSin;
	private double stepCos;

	private readonly Contours offsetPaths = new Contours( 0 );
	private CornerJoinStyle joinStyle;
	/// <summary>
	/// Cap style of the path being offset; DoGroupOffset may change it for a single two-point path.
	/// </summary>
	private StrokeCapStyle capStyle;
	private double arcTolerance;
	private bool fixOrientation;
	private double miterLimit;
	private bool reverseSolution;
	private bool preserveCollinear;
	private DeltaFunction deltaCallback;
	private GeometryWriter.PolyTree solutionTree;

	/// <summary>
	/// One AddPaths call: the inputs, their shared join and end style, the orientation found for
	/// them and the outlines produced during one offset.
	/// </summary>
	private sealed class PathGroup
	{
		internal Contours inputPaths;
		internal ElementList2 outputPath;
		internal Contours outputPaths;
		internal CornerJoinStyle joinStyle;
		internal StrokeCapStyle capStyle;
		/// <summary>
		/// Set by DoGroupOffset on each offset; Execute reads it from the first group.
		/// </summary>
		internal bool isReversed;

		public PathGroup( Contours a, CornerJoinStyle b, StrokeCapStyle c = StrokeCapStyle.Polygon )
		{
			inputPaths = new Contours( a );
			joinStyle = b;
			capStyle = c;
			outputPath = new ElementList2( 0 );
			outputPaths = new Contours( 0 );
			isReversed = false;
		}
	}

	/// <summary>
	/// Returns the offset to use at vertex j with previous vertex k, given the path and its current
	/// normals; for caps j and k are equal.
	/// </summary>
	public delegate double DeltaFunction( ElementList2 path, ShapeGeometry vertices, int j, int k );
}
