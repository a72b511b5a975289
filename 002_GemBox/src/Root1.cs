/// <summary>
/// Converts between characters and glyph names held as byte segments, and also defines a
/// column-tracking byte writer, a marked-content range and a PackBits stream type. GetGlyph maps a
/// character to a name through a reverse map built once from the primary table and then the
/// alternate table, and generates a uni name when neither has one. AppendName turns a name into
/// text: it cuts the name at the first '.', splits it on '_', and decodes each part by trying the
/// special, known, uni-escape and u-escape rules in that order. The writer counts columns across
/// LF, CR and CRLF breaks, and the range unions the bounds of the content between two marks.
/// </summary>
internal static class GlyphNames
{
	private static readonly System.Collections.Generic.Dictionary<ByteSegment, char> glyphToChar;

	private static readonly System.Collections.Generic.Dictionary<ByteSegment, char> alternateGlyphToChar;

	private static readonly System.Collections.Generic.Dictionary<ByteSegment, char> specialGlyphToChar;

	private static readonly System.Collections.Generic.Dictionary<ByteSegment, string> glyphToString;

	/// <summary>
	/// Reverse map, built on the first GetGlyph call and reused afterwards.
	/// </summary>
	private static System.Collections.Generic.Dictionary<char, ByteSegment> charToGlyph;
	public static ByteSegment GetGlyph(char value)
	{
		ByteSegment glyph;
		if (charToGlyph == null)
		{
			System.Collections.Generic.Dictionary<char, ByteSegment> map = new System.Collections.Generic.Dictionary<char, ByteSegment>();
			System.Collections.Generic.Dictionary<ByteSegment, char>.Enumerator primaryEnumerator;
			System.Collections.Generic.KeyValuePair<ByteSegment, char> primaryEntry;
			primaryEnumerator = glyphToChar.GetEnumerator();
			while (primaryEnumerator.MoveNext())
			{
				primaryEntry = primaryEnumerator.Current;
				// A character keeps the first name the enumeration gives it, and later duplicates
				// are ignored.
				if (!(map.ContainsKey(primaryEntry.Value)))
				{
					map.Add(primaryEntry.Value, primaryEntry.Key);
				}
			}
			System.Collections.Generic.Dictionary<ByteSegment, char>.Enumerator alternateEnumerator;
			System.Collections.Generic.KeyValuePair<ByteSegment, char> alternateEntry;
			alternateEnumerator = alternateGlyphToChar.GetEnumerator();
			while (alternateEnumerator.MoveNext())
			{
				alternateEntry = alternateEnumerator.Current;
				// Alternate names only fill in characters that the primary table left unmapped.
				if (!(map.ContainsKey(alternateEntry.Value)))
				{
					map.Add(alternateEntry.Value, alternateEntry.Key);
				}
			}
			charToGlyph = map;
		}
		if (!(charToGlyph.TryGetValue(value, out glyph)))
		{
			// Every char except surrogates D800–DFFF gets a generated name; a lone surrogate with
			// no table entry returns the default segment.
			if ('\0' <= value && value <= '\ud7ff' || '\ue000' <= value && value <= '\uffff')
			{
				// The bytes 'u','n','i' are followed by four uppercase hex digits, high nibble
				// first; for example U+20AC becomes uni20AC.
				return new ByteSegment(new byte[] { 117, 110, 105, ToHexDigit(value >> 12), ToHexDigit(value >> 8 & 15), ToHexDigit(value >> 4 & 15), ToHexDigit(value & 15) });
			}
		}
		return glyph;
	}

	public static System.Text.StringBuilder AppendName(GemBox.Pdf.Objects.PdfName name, bool useSpecial, System.Text.StringBuilder builder)
	{
		// A component that no rule recognizes is dropped without error, so the text can come out
		// shorter than the number of components.
		System.Collections.Generic.IEnumerator<ByteSegment> enumerator = SplitComponents(TrimSuffix(name.GetNameBytes())).GetEnumerator();
		while (enumerator.MoveNext())
		{
			ByteSegment component = enumerator.Current;
			AppendComponent(component, useSpecial, builder);
		}
		return builder;
	}

	internal static System.Text.StringBuilder AppendName(ByteSegment name, bool useSpecial, System.Text.StringBuilder builder)
	{
		System.Collections.Generic.IEnumerator<ByteSegment> enumerator = SplitComponents(TrimSuffix(name)).GetEnumerator();
		while (enumerator.MoveNext())
		{
			ByteSegment component = enumerator.Current;
			AppendComponent(component, useSpecial, builder);
		}
		return builder;
	}
	/// <summary>
	/// Keeps the bytes before the first '.' (46); for example a.sc becomes a, and a name that
	/// starts with '.' becomes empty.
	/// </summary>
	private static ByteSegment TrimSuffix(ByteSegment name)
	{
		for (int index = name.Start; index < name.End; index++)
		{
			if (name.Buffer[index] == 46)
			{
				return new ByteSegment(name.Start, index, name.Buffer);
			}
		}
		return name;
	}

	/// <summary>
	/// Splits on '_' (95): f_f_i gives f, f, i. A leading or doubled '_' yields an empty component,
	/// while a trailing '_' adds none.
	/// </summary>
	private static System.Collections.Generic.IEnumerable<ByteSegment> SplitComponents(ByteSegment name)
	{
		int start = name.Start;
		for (int index = name.Start; index < name.End; index++)
		{
			if (name.Buffer[index] == 95)
			{
				yield return new ByteSegment(start, index, name.Buffer);
				start = index + 1;
			}
		}
		if (start < name.End)
		{
			yield return new ByteSegment(start, name.End, name.Buffer);
		}
	}

	/// <summary>
	/// Stops at the first rule that appends anything; special names win only when useSpecial is
	/// set.
	/// </summary>
	private static bool AppendComponent(ByteSegment component, bool useSpecial, System.Text.StringBuilder builder)
	{
		return TryAppendSpecial(component, useSpecial, builder) || TryAppendKnown(component, builder) || TryAppendUnicodeEscape(component, builder) || TryAppendLongUnicodeEscape(component, builder);
	}

	private static bool TryAppendSpecial(in ByteSegment component, bool useSpecial, System.Text.StringBuilder builder)
	{
		if (useSpecial && specialGlyphToChar.TryGetValue(component, out char character))
		{
			builder.Append(character);
			return true;
		}
		return false;
	}

	private static bool TryAppendKnown(in ByteSegment component, System.Text.StringBuilder builder)
	{
		if (glyphToChar.TryGetValue(component, out char character))
		{
			// A private-use result (E000–F8FF) is replaced by the alternate table's character for
			// the same name when one exists.
			builder.Append(character >= '\ue000' && character <= '\uf8ff' && alternateGlyphToChar.TryGetValue(component, out char alternate) ? alternate : character);
			return true;
		}
		if (glyphToString.TryGetValue(component, out string text))
		{
			builder.Append(text);
			return true;
		}
		return false;
	}

	internal static bool TryAppendUnicodeEscape(in ByteSegment component, System.Text.StringBuilder builder)
	{
		int code;
		int count;
		int digit;
		int position;
		ByteSegment segment = component;
		count = segment.GetLength();
		// Accepts the three-byte prefix plus whole groups of four hex digits, which gives lengths
		// of 7, 11, 15 and so on.
		if (count >= 7 && (count - 3 & 3) == 0)
		{
			segment = component;
			if (segment[0] == 117)
			{
				segment = component;
				if (segment[1] == 110)
				{
					segment = component;
					if (segment[2] == 105)
					{
						// From here count holds the number of characters appended so far, so that
						// a bad later group can remove them.
						count = 0;
						for (position = component.Start + 3; position < component.End; position += 4)
						{
							code = 0;
							for (digit = 0; digit < 4; digit++)
							{
								// Only digits and uppercase A–F parse, so a lowercase digit makes
								// the whole group fail.
								if (TryParseHexDigit(component.Buffer[position + digit], out int digitValue))
								{
									code |= digitValue << 12 - 4 * digit;
									continue;
								}
								code = -1;
								break;
							}
							// Surrogate values are refused, so uniD800 fails the whole component.
							if (code >= 0 && code <= 55295 || code >= 57344 && code <= 65535)
							{
								builder.Append((char)code);
								count++;
								continue;
							}
							// Rolls back the earlier groups: for uni0041D800 the appended A is
							// removed before returning false.
							builder.Length -= count;
							return false;
						}
						return true;
					}
				}
			}
		}
		return false;
	}

	internal static bool TryAppendLongUnicodeEscape(in ByteSegment component, System.Text.StringBuilder builder)
	{
		int code;
		int digit;
		int digitCount;
		ByteSegment segment = component;
		// Length minus the leading 'u' byte. Between 4 and 6 hex digits are accepted, which covers
		// values up to 10FFFF.
		digitCount = segment.GetLength() - 1;
		if (digitCount >= 4 && digitCount <= 6)
		{
			segment = component;
			if (segment[0] == 117)
			{
				code = 0;
				// Shift for the first digit, so the digits are read most significant first; for
				// u1F600 the shift is 16.
				int topShift = 4 * (digitCount - 1);
				for (digit = 0; digit < digitCount; digit++)
				{
					segment = component;
					if (TryParseHexDigit(segment[digit + 1], out int digitValue))
					{
						code |= digitValue << topShift - 4 * digit;
						continue;
					}
					code = -1;
					break;
				}
				if (code >= 0 && code <= 55295 || code >= 57344 && code <= 1114111)
				{
					if (code < 65536)
					{
						builder.Append((char)code);
					}
					else
					{
						// Encodes the value as a UTF-16 surrogate pair. For u1F600 the value
						// becomes 0xF600; 0xF600/1024 = 61, plus D800 gives D83D, and the
						// remainder 512 plus DC00 gives DE00.
						code -= 65536;
						builder.Append((char)(code / 1024 + 55296));
						builder.Append((char)(code % 1024 + 56320));
					}
					return true;
				}
				return false;
			}
		}
		return false;
	}

	private static bool TryParseHexDigit(byte value, out int result)
	{
		if (value >= 48 && value <= 57)
		{
			result = value - 48;
			return true;
		}
		if (value >= 65 && value <= 70)
		{
			result = value - 65 + 10;
			return true;
		}
		result = 0;
		return false;
	}

	/// <summary>
	/// Inverse of TryParseHexDigit for 0–15, producing uppercase digits; any other value yields
	/// byte 0.
	/// </summary>
	private static byte ToHexDigit(int value)
	{
		if (value >= 0 && value <= 9)
		{
			return (byte)(value + 48);
		}
		if (value >= 10 && value <= 15)
		{
			return (byte)(value - 10 + 65);
		}
		return 0;
	}

	/// <summary>
	/// Yields the resource lines one at a time and skips those that begin with '#'. The reader and
	/// the stream close when the enumeration ends or is disposed.
	/// </summary>
	private static System.Collections.Generic.IEnumerable<string> ReadResourceLines(string resourceName)
	{
		System.IO.Stream stream = ResourceLoader2.OpenResourceStream(typeof(GlyphNames).Assembly, ResourceStrings.ResolveString(1898137467), resourceName);
		using (System.IO.TextReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith('#'))
				{
					continue;
				}
				yield return line;
			}
		}
	}
}
/// <summary>
/// Writes bytes one at a time to a stream and remembers the last byte written and the current
/// column.
/// </summary>
internal sealed class LineTrackingWriter2 : ByteSinkBase, System.IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.IO.Stream stream;

	/// <summary>
	/// Starts as LF, so the first byte written opens a new line at column 1.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte lastByte = 10;

	/// <summary>
	/// Stays -1 until the first byte is written; after that it counts the bytes on the current
	/// line, including the last one.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int column = -1;
	public LineTrackingWriter2(System.IO.Stream stream, bool leaveOpen)
	{
		this.stream = stream;
		this.leaveOpen = leaveOpen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetStream()
	{
		return stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Position()
	{
		return stream.Position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Position(long value)
	{
		// Moving to 0 sets lastByte to 0, so the next write does not reset column.
		if (value == 0)
		{
			stream.Position = 0;
			lastByte = 0;
			return;
		}
		// Reads the byte just before the new position to restore lastByte, which needs a readable,
		// seekable stream; ReadByte leaves the position at value. column is not recomputed.
		stream.Position = value - 1;
		int previous = stream.ReadByte();
		lastByte = ((byte)((previous >= 0) ? previous : 0));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Column()
	{
		return column;
	}

	public byte LastByte()
	{
		return lastByte;
	}
	public void WriteRawByte(byte value)
	{
		// A new line starts after LF, or after a CR that is not followed by LF, so CRLF counts as
		// one break: after a, b, CR, LF, the next byte c has column 1.
		if (lastByte == 10 || lastByte == 13 && value != 10)
		{
			column = 0;
		}
		lastByte = value;
		stream.WriteByte(value);
		column++;
	}

	public void Dispose()
	{
		// Closes the stream only when the writer owns it; setting it to null makes later calls do
		// nothing.
		if (!leaveOpen && stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}
}
/// <summary>
/// Holds a labelled stretch of content between two marks and reports the area that stretch covers.
/// </summary>
internal sealed class MarkedContentRange : IQuadProvider
{
	private readonly string label;

	private readonly GemBox.Pdf.Content.PdfContentMark startMark;

	private readonly GemBox.Pdf.Content.PdfContentMark endMark;
	public MarkedContentRange(GemBox.Pdf.Content.PdfContentMark startMark, GemBox.Pdf.Content.PdfContentMark endMark, string label)
	{
		this.startMark = startMark;
		this.endMark = endMark;
		this.label = label;
	}
	internal string GetLabel()
	{
		return label;
	}

	internal GemBox.Pdf.Content.PdfContentMark GetStartMark()
	{
		return startMark;
	}

	internal GemBox.Pdf.Content.PdfContentMark GetEndMark()
	{
		return endMark;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GemBox.Pdf.Content.PdfQuad GetQuad()
	{
		// Only elements of type PdfVisualContentElement contribute bounds to the union.
		return GemBox.Pdf.Content.PdfQuad.Union(System.Linq.Enumerable.Select(System.Linq.Enumerable.OfType<GemBox.Pdf.Content.PdfVisualContentElement>(GetElements()), element => element.Bounds));
	}

	private System.Collections.Generic.IEnumerable<GemBox.Pdf.Content.PdfContentElement> GetElements()
	{
		yield return GetStartMark();
		GemBox.Pdf.Content.PdfContentElement element = GetStartMark().Next;
		// Follows the Next links from the start mark and stops at the end mark (compared by
		// reference) or at a null link; the end mark is yielded in either case.
		while (!object.ReferenceEquals(element, GetEndMark()) && element != null)
		{
			yield return element;
			element = element.Next;
		}
		yield return GetEndMark();
	}

	public override string ToString()
	{
		return this.GetLabel();
	}
}
/// <summary>
/// Stream type that reports PackBits compression and is built on the buffered base with
/// DecodeBuffer.None.
/// </summary>
internal sealed class PackBitsStream : BufferedStreamBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Buffers.IMemoryOwner<byte> rentedBuffer;
	public PackBitsStream(System.IO.Stream stream, MemoryPoolBase memoryPool, int bufferSize, int count) : base(stream, memoryPool, bufferSize, count, DecodeBuffer.None)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override CompressionType2 GetCursor()
	{
		return CompressionType2.PackBits;
	}

	protected override void Dispose4(bool disposing)
	{
		// Releases the rented memory when a buffer is held.
		rentedBuffer?.Dispose();
	}
}
