/*
 * Immutable handle component that pairs an optional name with minimum and maximum values. A null
 * name reads back as empty, so null and empty names compare and hash the same, and both count as
 * empty.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.DrawingML;

[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
readonly
struct AdjustHandleComponent : IEquatable<AdjustHandleComponent>, IFormattable
{
	/// <summary>
	/// Null in a default instance; Name maps null to an empty string.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	readonly string name;

	#region Instance

	#region Properties

	public AdjustValue Min { get; }
	public AdjustValue Max { get; }

	public string Name => name ?? string.Empty;
	/// <summary>
	/// True for both null and empty names, whatever Min and Max hold.
	/// </summary>
	public bool IsEmpty => string.IsNullOrEmpty( name );

	#endregion

	#region Methods

	public AdjustHandleComponent( string name, AdjustValue min, AdjustValue max )
	{
		this.name = name;
		Min = min;
		Max = max;
	}

	#endregion

	#endregion

	#region IEquatable

	public override int GetHashCode()
	{
		return Name.GetHashCode() ^ Min.GetHashCode() ^ Max.GetHashCode();
	}

	public bool Equals( AdjustHandleComponent other )
	{
		return Name == other.Name
			&& Min.Equals( other.Min ) && Max.Equals( other.Max );
	}

	public override bool Equals( object obj )
	{
		return obj is AdjustHandleComponent component && Equals( component );
	}

	#endregion

	#region IFormattable

	public override string ToString()
	{
		return ToString( null, null );
	}

	/// <summary>
	/// Formats as name = [min, max]; an empty name leaves the text before the equals sign blank.
	/// </summary>
	public string ToString( string format, IFormatProvider formatProvider ) =>
		string.Format( formatProvider, "{0} = [{1}, {2}]",
			Name, Min.ToString( format, formatProvider ), Max.ToString( format, formatProvider ) );

	#endregion

	#region Operators

	public static bool operator ==( AdjustHandleComponent x, AdjustHandleComponent y )
	{
		return x.Equals( y );
	}

	public static bool operator !=( AdjustHandleComponent x, AdjustHandleComponent y )
	{
		return !( x == y );
	}

	#endregion
}
