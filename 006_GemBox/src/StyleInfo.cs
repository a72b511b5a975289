/*
 * Wraps a Utf8Sequence as a style name built from bytes, a SpanKind2 value or a string. A null
 * value, as in default(StyleInfo), is read as the Span kind's sequence. Equality, hashing and
 * ToString all go through GetSpan, so they follow the same rule.
 */
using System;

internal struct StyleInfo : IEquatable<StyleInfo>
{
	internal StyleInfo( Utf8Sequence a )
	{
		value = a;
	}

	public StyleInfo( SpanKind2 a )
		: this( EnumConverter.aqzf( a ) )
	{
	}

	public StyleInfo( string a )
		: this( Utf8Sequence.FromString( a ) )
	{
	}

	internal Utf8Sequence GetSpan()
	{
		return value ?? EnumConverter.aqzf( SpanKind2.Span );
	}

	public override string ToString()
	{
		return GetSpan().ToString();
	}

	public bool Equals( StyleInfo a )
	{
		return GetSpan().Equals( a.GetSpan() );
	}

	public override bool Equals( object a )
	{
		return a is StyleInfo b && Equals( b );
	}

	public override int GetHashCode()
	{
		return GetSpan().GetHashCode();
	}

	public static bool operator ==( StyleInfo a, StyleInfo b )
	{
		return a.Equals( b );
	}

	public static bool operator !=( StyleInfo a, StyleInfo b )
	{
		return !( a == b );
	}

	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	private readonly Utf8Sequence value;
}
