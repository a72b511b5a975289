internal static partial class EncodingTables2
{
	/// <summary>
	/// Null until the first Initialize call, which fills this field together with
	/// whitespaceEncoding, expandedEncoding and standardEncodings slots 0 and 2 in one pass.
	/// </summary>
	private static EncodingMap2 defaultEncoding;

	private static EncodingMap2 whitespaceEncoding;

	private static EncodingMap2 symbolEncoding;

	private static EncodingMap2 textEncoding;

	private static EncodingMap2 expandedEncoding;

	/// <summary>
	/// Built from defaultEncoding on the first GetCustomEncoding call and kept here, so later calls
	/// reuse it.
	/// </summary>
	private static EncodingMap2 customEncoding;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly GemBox.Pdf.Objects.PdfName FontNameKey = GemBox.Pdf.Objects.PdfName.bosv(ResourceStrings.ResolveString(1898417698));

	/// <summary>
	/// Indexed by the FontEncoding value minus one; slot 0 holds the MacRomanEncoding map, slot 1
	/// the MacExpertEncoding map and slot 2 the WinAnsiEncoding map.
	/// </summary>
	private static readonly EncodingMap2[] standardEncodings = new EncodingMap2[3];

	/// <summary>
	/// Whichever getter that relies on Initialize runs first fills every field Initialize sets, so
	/// the other such getters then return at once.
	/// </summary>
	public static EncodingMap2 GetDefaultEncoding()
	{
		if (defaultEncoding == null)
		{
			Initialize();
		}
		return defaultEncoding;
	}

	public static EncodingMap GetWhitespaceEncoding()
	{
		if (whitespaceEncoding == null)
		{
			Initialize();
		}
		return whitespaceEncoding;
	}

	public static EncodingMap2 GetSymbolEncoding()
	{
		if (symbolEncoding == null)
		{
			// Loaded on its own from a separate resource instead of through Initialize, by asking
			// LoadSegments for a single table and keeping it.
			symbolEncoding = new EncodingMap2(FontEncoding.Unknown, ResourceStrings.ResolveString(1898151740), LoadSegments(ResourceStrings.ResolveString(1898151722), 1449, 1)[0], false, null, null);
		}
		return symbolEncoding;
	}

	public static EncodingMap2 GetTextEncoding()
	{
		if (textEncoding == null)
		{
			textEncoding = new EncodingMap2(FontEncoding.Unknown, ResourceStrings.ResolveString(1898151748), LoadSegments(ResourceStrings.ResolveString(1898151784), 658, 1)[0], true, null, null);
		}
		return textEncoding;
	}

	public static EncodingMap GetExpandedEncoding()
	{
		if (expandedEncoding == null)
		{
			Initialize();
		}
		return expandedEncoding;
	}

	public static EncodingMap2 GetCustomEncoding()
	{
		if (customEncoding == null)
		{
			if (defaultEncoding == null)
			{
				Initialize();
			}
			// The six codes are handed to WithoutCodes on defaultEncoding, so Initialize has to
			// run first while that field is still null.
			customEncoding = defaultEncoding.WithoutCodes(new byte[6] { 234, 250, 202, 173, 174, 175 });
		}
		return customEncoding;
	}

	public static EncodingMap2 GetEncoding(FontEncoding a)
	{
		// Example: a value whose integer is 2 gives slot 1, which is built here alone; 1 or 3 give
		// slots that Initialize fills; 0 or below returns null; the array has only three slots.
		int num = (int)a - 1;
		if (num < 0)
		{
			return null;
		}
		if (standardEncodings[num] == null)
		{
			if (num == 1)
			{
				standardEncodings[1] = new EncodingMap2(FontEncoding.MacExpertEncoding, ResourceStrings.ResolveString(1898151809), LoadSegments(ResourceStrings.ResolveString(1898151850), 1725, 1)[0], false, null, null);
			}
			else
			{
				Initialize();
			}
		}
		return standardEncodings[num];
	}

	private static void Initialize()
	{
		BufferWriter buffer = new BufferWriter(1483);
		// The four tables come back in the order default, MacRoman, WinAnsi, whitespace, which is
		// the order the lines below use them in.
		ByteSegment[][] tables = LoadSegments(ResourceStrings.ResolveString(1898151876), buffer, 4);
		defaultEncoding = new EncodingMap2(FontEncoding.Unknown, ResourceStrings.ResolveString(1898150936), tables[0], false, null, null);
		standardEncodings[0] = new EncodingMap2(FontEncoding.MacRomanEncoding, ResourceStrings.ResolveString(1898150912), tables[1], false, null, new TaggedValue[] { new TaggedValue(202, '\u00a0', 32) });
		standardEncodings[2] = new EncodingMap2(FontEncoding.WinAnsiEncoding, ResourceStrings.ResolveString(1898150952), tables[2], false, delegate(byte code)
		{
			// Fallback for the WinAnsi map: codes 0 to 32 yield null, and every higher code yields
			// a bullet character.
			return code <= 32 ? null : new char?('•');
		}, new TaggedValue[] { new TaggedValue(173, '\u00ad', 45), new TaggedValue(160, '\u00a0', 32) });
		whitespaceEncoding = new EncodingMap2(FontEncoding.Unknown, ResourceStrings.ResolveString(1898150999), tables[3], false, null, new TaggedValue[] { new TaggedValue(9, '\t', 9), new TaggedValue(10, '\n', 10), new TaggedValue(13, '\r', 13) });
		ByteSegment[] expanded = LoadSegments(ResourceStrings.ResolveString(1898151037), buffer, 1)[0];
		ByteSegment[] macRoman = tables[1];
		// Overlays MacRoman onto the expanded table: at each index where the MacRoman segment has
		// a non-null jfz, that segment replaces the expanded entry, except at indices 202 and 219,
		// which keep the expanded table's own value.
		for (int i = 0; i < macRoman.Length; i++)
		{
			ByteSegment segment = macRoman[i];
			if (segment.jfz != null && i != 202 && i != 219)
			{
				expanded[i] = segment;
			}
		}
		expandedEncoding = new EncodingMap2(FontEncoding.Unknown, ResourceStrings.ResolveString(1898151057), expanded, false, null, null);
	}

	private static ByteSegment[][] LoadSegments(string a, int b, int c)
	{
		return LoadSegments(a, new BufferWriter(b), c);
	}

	private static System.Collections.Generic.IEnumerable<string> ReadLines(string resourceName)
	{
		// As an iterator, this opens the resource only at the first MoveNext, and it disposes the
		// ASCII reader once enumeration ends or the enumerator is disposed.
		System.IO.Stream stream = ResourceLoader2.awss(typeof(GlyphNames).Assembly, ResourceStrings.ResolveString(1898151671), resourceName);
		using (System.IO.TextReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				yield return line;
			}
		}
	}
}
