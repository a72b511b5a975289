/*
 * Immutable description of an adjust handle, holding its kind, two components and a position, with
 * value equality and text formatting only.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.DrawingML;

[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
readonly
struct AdjustHandle : IEquatable<AdjustHandle>, IFormattable
{
	#region Instance

	#region Properties

	public AdjustHandleType HandleType { get; }
	public AdjustHandleComponent Component1 { get; }
	public AdjustHandleComponent Component2 { get; }
	public AdjustPoint Position { get; }

	#endregion

	#region Methods

	public AdjustHandle(
		AdjustHandleType handleType,
		AdjustHandleComponent component1,
		AdjustHandleComponent component2,
		AdjustPoint position )
	{
		HandleType = handleType;
		Component1 = component1;
		Component2 = component2;
		Position = position;
	}

	#endregion

	#endregion

	#region IEquatable

	/// <summary>
	/// XOR of the four members' hashes, consistent with Equals.
	/// </summary>
	public override int GetHashCode()
	{
		return HandleType.GetHashCode()
			^ Component1.GetHashCode() ^ Component2.GetHashCode() ^ Position.GetHashCode();
	}

	public bool Equals( AdjustHandle other )
	{
		return HandleType == other.HandleType
			&& Component1.Equals( other.Component1 ) && Component2.Equals( other.Component2 )
			&& Position.Equals( other.Position );
	}

	public override bool Equals( object obj )
	{
		return obj is AdjustHandle handle && Equals( handle );
	}

	#endregion

	#region IFormattable

	public override string ToString()
	{
		return ToString( null, null );
	}

	/// <summary>
	/// Uses X/Y labels for the XY kind and R/Ang labels for every other kind. The tripled braces
	/// emit literal braces around each formatted component, as in "X = {name = [min, max]}, Y =
	/// {...}, Position = (x, y)".
	/// </summary>
	public string ToString( string format, IFormatProvider formatProvider ) =>
		string.Format( formatProvider,
			( HandleType == AdjustHandleType.XY ? "X = {{{0}}}, Y = {{{1}}}" : "R = {{{0}}}, Ang = {{{1}}}" ) + ", Position = {2}",
			Component1.ToString( format, formatProvider ), Component2.ToString( format, formatProvider ), Position.ToString( format, formatProvider ) );

	#endregion

	#region Operators

	public static bool operator ==( AdjustHandle x, AdjustHandle y )
	{
		return x.Equals( y );
	}

	public static bool operator !=( AdjustHandle x, AdjustHandle y )
	{
		return !( x == y );
	}

	#endregion
}
