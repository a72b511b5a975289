/*
 * Holds a value built from up to five strings: two are kept as text, two are parsed as hex bytes,
 * and one hex number is split into a low word (its last four digits) and a high part (the digits
 * before them). A failed parse leaves that part null instead of throwing. Equality, hashing and
 * ToString all work on the parsed parts, so inputs that differ only in hex case or leading zeros
 * compare equal. The static Validate methods are independent range checks.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct Identifier : IEquatable<Identifier>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte? byteOne;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte? byteTwo;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort? lowWord;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ulong highPart;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string primary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string secondary;

	/// <summary>
	/// a becomes the primary text and e the secondary. d fills byteOne and c fills byteTwo, and
	/// each stays null unless it parses as hex. A null or empty b leaves the low word null and the
	/// high part 0.
	/// </summary>
	public Identifier(string a, string b, string c, string d, string e)
	{
		this.primary = a;
		this.secondary = e;
		this.byteOne = byte.TryParse(
				d,
				NumberStyles.HexNumber,
				NumberFormatInfo.InvariantInfo,
				out var f)
			? f
			: default(byte?);
		this.byteTwo = byte.TryParse(
				c,
				NumberStyles.HexNumber,
				NumberFormatInfo.InvariantInfo,
				out f)
			? f
			: default(byte?);
		this.lowWord = null;
		this.highPart = 0;

		if (string.IsNullOrEmpty(b))
		{
			return;
		}

		// Splits b four characters from its end; for example, "1A2B3C" gives a low part of "2B3C"
		// and a high part of "1A", while "ABC" gives a low part of "ABC" and an empty high part.
		var g = b.Length >= 4 ? b.Substring(b.Length - 4, 4) : b;
		var h = b.Length > 4 ? b.Substring(0, b.Length - 4) : string.Empty;

		this.lowWord = ushort.TryParse(
				g,
				NumberStyles.HexNumber,
				NumberFormatInfo.InvariantInfo,
				out var i)
			? i
			: default(ushort?);

		// The high part is parsed only when the low word parsed. An empty, invalid or overflowing
		// high string makes TryParse leave it at 0.
		if (this.lowWord.HasValue)
		{
			ulong.TryParse(
				h,
				NumberStyles.HexNumber,
				NumberFormatInfo.InvariantInfo,
				out this.highPart);
		}
	}

	/// <summary>
	/// Sets only the primary text, so the secondary is null and every parsed part is null or 0.
	/// </summary>
	public Identifier(string primary)
	{
		this.primary = primary;
		this.secondary = null;
		this.byteOne = null;
		this.byteTwo = null;
		this.lowWord = null;
		this.highPart = 0;
	}

	public readonly string GetPrimary()
		=> this.primary;

	public readonly string GetSecondary()
		=> this.secondary;

	/// <summary>
	/// Accepts 12700 through 50800000 inclusive; the two sibling checks below differ only in their
	/// lower bound.
	/// </summary>
	public static void ValidateLength(long value)
	{
		if (value is < 12700 or > 50800000)
		{
			throw new ArgumentOutOfRangeException(
				ResourceStrings.ResolveString(1898179487),
				FormatHelpers.FormatPairValues(12700L, 50800000L));
		}
	}

	public static void ValidateSignedLength(long value)
	{
		if (value is < -50800000 or > 50800000)
		{
			throw new ArgumentOutOfRangeException(
				ResourceStrings.ResolveString(1898179474),
				FormatHelpers.FormatPairValues(-50800000L, 50800000L));
		}
	}

	public static void ValidateNonNegativeLength(long value)
	{
		if (value is < 0 or > 50800000)
		{
			throw new ArgumentOutOfRangeException(
				ResourceStrings.ResolveString(1898179461),
				FormatHelpers.FormatPairValues(0, 50800000L));
		}
	}

	/// <summary>
	/// Returns null when no low word parsed; otherwise it formats the high part followed by the low
	/// word, using resource-resolved format strings.
	/// </summary>
	public string FormatLongPart()
	{
		if (!this.lowWord.HasValue)
		{
			return null;
		}

		return this.highPart.ToString(
				ResourceStrings.ResolveString(1898179512),
				NumberFormatInfo.InvariantInfo)
			+ this.lowWord.Value.ToString(
				ResourceStrings.ResolveString(1898179506),
				NumberFormatInfo.InvariantInfo);
	}

	public string FormatByteTwo()
	{
		if (!this.byteTwo.HasValue)
		{
			return null;
		}

		return this.byteTwo.Value.ToString(
			ResourceStrings.ResolveString(1898405435),
			NumberFormatInfo.InvariantInfo);
	}

	public string FormatByteOne()
	{
		if (!this.byteOne.HasValue)
		{
			return null;
		}

		return this.byteOne.Value.ToString(
			ResourceStrings.ResolveString(1898405435),
			NumberFormatInfo.InvariantInfo);
	}

	public override bool Equals(object a)
	{
		if (a is Identifier b)
		{
			return this.Equals(b);
		}

		return false;
	}

	public bool Equals(Identifier a)
	{
		return this.GetPrimary() == a.GetPrimary()
			&& this.byteOne == a.byteOne
			&& this.byteTwo == a.byteTwo
			&& this.lowWord == a.lowWord
			&& this.highPart == a.highPart
			&& this.GetSecondary() == a.GetSecondary();
	}

	public override int GetHashCode()
		=> HashCode.Combine(
			EqualityExtensions.GetSafeHashCode<string>(this.GetPrimary()),
			this.byteOne.GetHashCode(),
			this.byteTwo.GetHashCode(),
			this.lowWord.GetHashCode(),
			this.highPart.GetHashCode(),
			EqualityExtensions.GetSafeHashCode<string>(this.GetSecondary()));

	/// <summary>
	/// A null secondary selects the four-part format, where any unparsed hex part is passed as
	/// null. Otherwise only the primary and secondary texts are formatted.
	/// </summary>
	public override string ToString()
	{
		if (this.GetSecondary() == null)
		{
			return string.Format(
				null,
				ResourceStrings.ResolveString(1898179499),
				new object[]
				{
					this.GetPrimary(),
					this.FormatLongPart(),
					this.FormatByteTwo(),
					this.FormatByteOne()
				});
		}

		return string.Format(
			null,
			ResourceStrings.ResolveString(1898178584),
			this.GetPrimary(),
			this.GetSecondary());
	}

	public static bool operator ==(Identifier a, Identifier b)
		=> a.Equals(b);

	public static bool operator !=(Identifier a, Identifier b)
		=> !(a == b);
}
