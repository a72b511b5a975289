/*
 * Immutable pair of adjust values, used as a point or, in paths, as a packed pair such as two
 * radii or two angles. ToPoint evaluates both values against an AdjustContext into a drawing
 * Point.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.DrawingML;

using Drawing;

[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
readonly
struct AdjustPoint : IEquatable<AdjustPoint>, IFormattable
{
	#region Instance

	#region Properties

	public AdjustValue X { get; }
	public AdjustValue Y { get; }

	/// <summary>
	/// Checks only X, so a point with an empty X and a set Y still counts as empty.
	/// </summary>
	public bool IsEmpty => X.IsEmpty;

	#endregion

	#region Methods

	public AdjustPoint( AdjustValue x, AdjustValue y )
	{
		X = x;
		Y = y;
	}

	public Point ToPoint( AdjustContext context )
	{
		return new Point( X.GetValue( context ), Y.GetValue( context ) );
	}

	#endregion

	#endregion

	#region IEquatable

	public override int GetHashCode()
	{
		return X.GetHashCode() ^ Y.GetHashCode();
	}

	public bool Equals( AdjustPoint other )
	{
		return X.Equals( other.X ) && Y.Equals( other.Y );
	}

	public override bool Equals( object obj )
	{
		return obj is AdjustPoint point && Equals( point );
	}

	#endregion

	#region IFormattable

	public override string ToString()
	{
		return ToString( null, null );
	}

	/// <summary>
	/// Formats as (x, y), with each value using the given format and provider.
	/// </summary>
	public string ToString( string format, IFormatProvider formatProvider ) => $"({X.ToString( format, formatProvider )}, {Y.ToString( format, formatProvider )})";

	#endregion

	#region Operators

	public static bool operator ==( AdjustPoint x, AdjustPoint y )
	{
		return x.Equals( y );
	}

	public static bool operator !=( AdjustPoint x, AdjustPoint y )
	{
		return !( x == y );
	}

	#endregion
}
