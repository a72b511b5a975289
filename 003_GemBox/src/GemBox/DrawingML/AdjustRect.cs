/*
 * Immutable rectangle given by four edge values. ToRect evaluates each edge as a coordinate
 * against an AdjustContext and shifts the origin by an offset. Equality, hashing and formatting
 * cover all four edges.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.DrawingML;

using Drawing;

[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
readonly
struct AdjustRect : IEquatable<AdjustRect>, IFormattable
{
	#region Instance

	#region Properties

	public AdjustValue Left { get; }
	public AdjustValue Top { get; }
	public AdjustValue Right { get; }
	public AdjustValue Bottom { get; }

	/// <summary>
	/// Decided by Left alone; the other edges are not checked.
	/// </summary>
	public bool IsEmpty => Left.IsEmpty;

	#endregion

	#region Methods

	public AdjustRect( AdjustValue left, AdjustValue top, AdjustValue right, AdjustValue bottom )
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	/// <summary>
	/// Width is right minus left and height is bottom minus top, and the offset moves only the
	/// origin. For example, left 10, top 20, right 50, bottom 80 and offset (5, 5) give a Rect at
	/// (15, 25) sized 40 by 60.
	/// </summary>
	public Rect ToRect( AdjustContext context, Vector offset )
	{
		// An empty rectangle skips evaluation and returns Rect.Empty, ignoring the offset.
		if( IsEmpty )
		{
			return Rect.Empty;
		}

		var l = Left.GetCoordinate( context );
		var t = Top.GetCoordinate( context );
		return new Rect( l + offset.X, t + offset.Y, Right.GetCoordinate( context ) - l, Bottom.GetCoordinate( context ) - t );
	}

	#endregion

	#endregion

	#region IEquatable

	public override int GetHashCode()
	{
		return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
	}

	public bool Equals( AdjustRect other )
	{
		return Left.Equals( other.Left ) && Top.Equals( other.Top ) && Right.Equals( other.Right ) && Bottom.Equals( other.Bottom );
	}

	public override bool Equals( object obj )
	{
		return obj is AdjustRect rect && Equals( rect );
	}

	#endregion

	#region IFormattable

	public override string ToString()
	{
		return ToString( null, null );
	}

	public string ToString( string format, IFormatProvider formatProvider )
	{
		return string.Format( formatProvider, "Left = {0}, Top = {1}, Right = {2}, Bottom = {3}",
			Left.ToString( format, formatProvider ), Top.ToString( format, formatProvider ), Right.ToString( format, formatProvider ), Bottom.ToString( format, formatProvider ) );
	}

	#endregion

	#region Operators

	public static bool operator ==( AdjustRect x, AdjustRect y )
	{
		return x.Equals( y );
	}

	public static bool operator !=( AdjustRect x, AdjustRect y )
	{
		return !( x == y );
	}

	#endregion
}
