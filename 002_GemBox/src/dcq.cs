/*
 * Maps byte codes to glyph segments for a simple font encoding, with an optional fallback map
 * consulted for codes that have no entry. Code lookups go through TryGetGlyph. Char lookups use a
 * char-to-code dictionary that is built lazily from glyph names, or filled by AddChar after the
 * parameterless constructor. BuildMap lays the entries over a base encoding to produce a
 * CachedEncoder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

internal sealed class FontEncoding2 : EncodingMap
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly IDictionary<int, ByteSegment> Entries;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EncodingMap2 fallback;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<char, byte> charCodes;

	public FontEncoding2(IDictionary<int, ByteSegment> a, EncodingMap2 b)
	{
		this.Entries = a;
		this.fallback = b;
	}

	internal FontEncoding2()
	{
		this.Entries = new Dictionary<int, ByteSegment>();
		this.charCodes = new Dictionary<char, byte>();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public EncodingMap2 Fallback
		=> this.fallback;

	/// <summary>
	/// Assigns each new char the next code, equal to the current count. It needs the dictionary
	/// created by the parameterless constructor, and a repeated char makes Dictionary.Add throw.
	/// </summary>
	internal byte AddChar(char a)
	{
		var b = (byte)this.charCodes.Count;
		this.charCodes.Add(a, b);
		this.Entries.Add((int)b, GlyphNames.GetGlyph(a));
		return b;
	}

	private Dictionary<char, byte> GetCharCodes()
	{
		if (this.charCodes == null)
		{
			var a = new Dictionary<char, byte>(this.Entries.Count);
			var b = StringBuilderPool.bfco(this.Entries.Count);

			foreach (var d in this.Entries)
			{
				b.Length = 0;
				GlyphNames.AppendName(d.Value, false, b);
				// Keys on the last character of the glyph name; the first entry ending in a given
				// character keeps it, and names that append nothing are skipped.
				if (b.Length > 0 && !a.ContainsKey(b[b.Length - 1]))
				{
					a.Add(b[b.Length - 1], (byte)d.Key);
				}
			}

			StringBuilderPool.bfcp(b);
			this.charCodes = a;
		}

		return this.charCodes;
	}

	public override bool IsSimple()
		=> true;

	public override FontEncoding __nfb008d21d8277253dadf6006()
		=> FontEncoding.Unknown;

	internal override char[] GetCharacters()
	{
		var a = this.GetCharCodes().Keys;
		var b = new char[a.Count];
		a.CopyTo(b, 0);
		return b;
	}

	internal override bool TryGetGlyph(int a, out ByteSegment b)
	{
		if (this.Entries.TryGetValue(a, out b))
		{
			return true;
		}

		if (this.Fallback != null)
		{
			return this.Fallback.TryGetGlyph(a, out b);
		}

		b = default;
		return false;
	}

	internal override PdfBasicObject ToPdfObject()
		=> PdfIndirectObject.Create(EncodingDictionary.Create(this).Source);

	/// <summary>
	/// Scans upward from 0 and downward from 255 for the first and last codes with a glyph, here or
	/// in the fallback, and sizes a zeroed sample array to cover that span; for example, codes 32
	/// through 126 give 95 samples. With no glyph at all, a stays 255 and b stays 0, so e is
	/// negative and the method throws.
	/// </summary>
	internal override SampledCurve3 __n690de134d74252d5beda6220()
	{
		byte a = 255, b = 0;

		int c;

		for (c = 0; c < 256; c++) // Find first byte.
		{
			if (this.TryGetGlyph(c, out _))
			{
				a = (byte)c;
				break;
			}
		}

		for (c = 255; c >= 0; c--) // Find last byte.
		{
			if (this.TryGetGlyph(c, out _))
			{
				b = (byte)c;
				break;
			}
		}

		var e = b - a + 1;

		if (e <= 0)
		{
			throw new InvalidOperationException();
		}

		return new SampledCurve3(a, b, new double[e], double.NaN);
	}

	/// <summary>
	/// Looks the char up in the lazy dictionary, then asks the fallback, and returns -1 if both
	/// miss.
	/// </summary>
	internal override int __n5addd8766633f112ddf9fb43(char a)
		=> this.GetCharCodes().TryGetValue(a, out var b)
			? b
			: this.Fallback?.__n5addd8766633f112ddf9fb43(a) ?? -1;

	/// <summary>
	/// Succeeds only when the glyph name expands to exactly one character other than U+FFFD; every
	/// failure sets b to U+FFFD.
	/// </summary>
	internal override bool TryGetChar(int a, out char b, out ByteSegment c)
	{
		if (this.TryGetGlyph(a, out c))
		{
			var d = StringBuilderPool.bfco(16);
			GlyphNames.AppendName(c, false, d);

			if (d.Length == 1)
			{
				b = d[0];
				StringBuilderPool.bfcp(d);

				return b != '\uFFFD';
			}

			StringBuilderPool.bfcp(d);
		}

		b = '\uFFFD';
		return false;
	}

	/// <summary>
	/// Every byte in the span starting at b must have a glyph here or in the fallback; a count of
	/// zero returns true.
	/// </summary>
	public override bool IsValidBytes(byte[] a, int b, int c)
	{
		for (var d = 0; d < c; d++)
		{
			if (!this.TryGetGlyph(a[b + d], out _))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The base encoding is this map's fallback, else a, else the default encoding. Each own entry
	/// overwrites its glyph slot and marks its char slot with U+D800, the same marker passed to the
	/// encoder. The char array is cloned, so the base encoding's array stays unchanged.
	/// </summary>
	internal CachedEncoder BuildMap(EncodingMap2 a)
	{
		int b;
		ByteSegment[] c;

		var d = this.Fallback ?? a ?? EncodingTables2.GetDefaultEncoding();

		c = d.GetGlyphs();
		var e = (char[])d.GetUnicodeChars().Clone();

		foreach (var f in this.Entries)
		{
			c[f.Key] = f.Value;
			e[f.Key] = '\uD800';
		}

		// When both a and a fallback exist, a fills every slot whose glyph has a null jfz.
		if (a != null && this.Fallback != null)
		{
			for (b = 0; b < c.Length; b++)
			{
				if (c[b].jfz == null && a.TryGetGlyph(b, out var f))
				{
					c[b] = f;
				}
			}
		}

		return new CachedEncoder(
			FontEncoding.Unknown,
			ResourceStrings.ResolveString(1898150177) + d.ToString(),
			c,
			e,
			'\uD800');
	}

	/// <summary>
	/// Appends the glyph name for each byte, or U+FFFD for a byte with no glyph, then returns the
	/// pooled builder's text.
	/// </summary>
	private protected override string DecodeBytes(byte[] a, int b, int c)
	{
		if (c == 0)
		{
			return string.Empty;
		}

		var d = StringBuilderPool.bfco(16);

		for (var e = 0; e < c; e++)
		{
			if (this.TryGetGlyph(a[b + e], out var f))
			{
				GlyphNames.AppendName(f, false, d);
			}
			else
			{
				PdfEncodingExtensions.NoOpByteBuffer(this, a, b);
				d.Append('\uFFFD');
			}
		}

		return StringBuilderPool.bfcq(d);
	}
}
