using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal readonly struct FontStyle2 : IFormattable, IEquatable<FontStyle2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int value;

	internal FontStyle2(int value)
	{
		this.value = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly System.Windows.FontStyle[] styles = new System.Windows.FontStyle[]
	{
		System.Windows.FontStyles.Normal,
		System.Windows.FontStyles.Oblique,
		System.Windows.FontStyles.Italic
	};

	public bool Equals(FontStyle2 other)
	{
		return value == other.value;
	}

	public override bool Equals(object obj)
	{
		if (obj is FontStyle2 other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return value;
	}

	public override string ToString()
	{
		return ToString(null, null);
	}

	private string ToString(string format, IFormatProvider formatProvider)
	{
		return value switch
		{
			0 => ResourceStrings.ResolveString(1898286837), 
			1 => ResourceStrings.ResolveString(1898286940), 
			2 => ResourceStrings.ResolveString(1898286930), 
			_ => throw new NotSupportedException(), 
		};
	}

	public static bool operator ==(FontStyle2 left, FontStyle2 right)
	{
		return left.value == right.value;
	}

	public static bool operator !=(FontStyle2 left, FontStyle2 right)
	{
		return left.value != right.value;
	}

	string IFormattable.ToString(string format, IFormatProvider formatProvider)
	{
		return ToString(format, formatProvider);
	}

	public static implicit operator System.Windows.FontStyle(FontStyle2 style)
	{
		return styles[style.value];
	}

	public static implicit operator FontStyle2(System.Windows.FontStyle style)
	{
		return new FontStyle2(Array.IndexOf(styles, style));
	}
}
