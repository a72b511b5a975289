/*
 * Maps character codes in text strings to glyph ids, Unicode ids and Unicode text for a font. The
 * simple-font calculator uses one-byte codes and resolves text through ToUnicode, then through
 * glyph names and the Adobe glyph list. The composite-font calculator takes code lengths from the
 * font's encoding CMap, then looks up ToUnicode or, failing that, EncodingToUnicode keyed by a
 * two-byte id. A shared null calculator returns defaults. An unmapped code appends U+FFFD and sets
 * UnicodeDefined to false, where it stays until Reset sets it back to true, so a caller can check
 * a whole run at once.
 */
using System;
using System.Linq;
using System.Text;
using GemBox.Binary;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text.Calculators;

internal abstract class PdfUnicodeCalculator
{
	public bool UnicodeDefined { get; set; }

	public static PdfUnicodeCalculator Create(PdfBasicFont? font, bool calculateUnicode)
	{
		if (font == null || !calculateUnicode)
			return PdfNullUnicodeCalculator.Instance;

		if (font.IsSimple)
			return new PdfSimpleFontUnicodeCalculator((PdfSimpleFont) font);
		else
			return new PdfCompositeFontUnicodeCalculator((PdfType0Font) font);
	}

	public string Calculate(int id, ByteArraySegment code)
	{
		StringBuilder unicode = StringBuilderCache.Acquire(16);

		Calculate(id, code, unicode);

		// Returns interned values when string length is 1 and unicode is a single-byte character.
		if (unicode.Length == 1 && (unicode[0] & 0xFF00) == 0)
		{
			string result = internedValues[unicode[0]];
			StringBuilderCache.Release(unicode);
			return result;
		}
		else
		{
			return StringBuilderCache.ReleaseAndToString(unicode);
		}
	}

	public abstract void Calculate(int id, ByteArraySegment code, StringBuilder unicodeBuilder);

	public abstract int GetUnicodeId(ref ByteArraySegment code);

	public abstract int GetId(ref ByteArraySegment code);

	public abstract int GetId(char character);

	public abstract ByteArraySegment GetCode(int id);

	public void Reset() => UnicodeDefined = true;

	protected PdfUnicodeCalculator()
	{
	}

	/// <summary>
	/// The bytes are combined big-endian: [0x00, 0x41] gives 65 and [0x01, 0x23] gives 291. Lengths
	/// outside 1 to 4 throw.
	/// </summary>
	protected static int ConvertToId(ByteArraySegment unicodeBytes)
	{
		return unicodeBytes.Count switch
		{
			1 => unicodeBytes[0],
			2 => (unicodeBytes[0] << 8) | unicodeBytes[1],
			3 => (unicodeBytes[0] << 16) | (unicodeBytes[1] << 8) | unicodeBytes[2],
			4 => (unicodeBytes[0] << 24) | (unicodeBytes[1] << 16) | (unicodeBytes[2] << 8) | unicodeBytes[3],
			_ => throw new InvalidOperationException()
		};
	}

	private static readonly string[] internedValues = Enumerable.Range(0, 256).Select(i => ((char) i).ToString()).ToArray();

	private class PdfSimpleFontUnicodeCalculator : PdfUnicodeCalculator
	{
		private readonly PdfSimpleFont simpleFont;
		private readonly bool isZapfDingbatsFont;

		public PdfSimpleFontUnicodeCalculator(PdfSimpleFont simpleFont)
		{
			this.simpleFont = simpleFont;
			// Type3 fonts are excluded before BaseFont is read; the flag tells the glyph list
			// lookup to use the ZapfDingbats names.
			isZapfDingbatsFont = simpleFont is not PdfType3Font && simpleFont.BaseFont!.Standard == PdfStandardFontName.ZapfDingbats;
		}

		public override void Calculate(int id, ByteArraySegment code, StringBuilder unicodeBuilder)
		{
			int length = 0;

			if (simpleFont.ToUnicode?.TryGet(ref code, out var unicodeBytes) == true)
			{
				// A multi-byte mapping is decoded as UTF-16BE, while a single mapped byte is
				// appended directly as a character.
				if (unicodeBytes.Count > 1)
				{
					length = UTF16BEEncoding.Append(unicodeBuilder, unicodeBytes);
				}
				else
				{
					unicodeBuilder.Append((char) unicodeBytes[0]);
					length = 1;
				}
			}
			else
			{
				// Without a ToUnicode mapping, the id is decoded to a glyph name through the
				// font's encoding; a null array means there is no name, which leaves length at 0.
				ByteArraySegment decodedName = simpleFont.Decode((byte) id);
				if (decodedName.Array != null)
				{
					int unicodeStartLength = unicodeBuilder.Length;
					AdobeGlyphList.ToString(decodedName, isZapfDingbatsFont, unicodeBuilder);
					length = unicodeBuilder.Length - unicodeStartLength;
				}
			}

			if (length == 0)
			{
				UnicodeDefined = false;

				unicodeBuilder.Append('\uFFFD');
			}
		}

		public override int GetUnicodeId(ref ByteArraySegment code)
		{
			// Without a mapping, the first code byte itself is the Unicode id.
			if (simpleFont.ToUnicode is { } toUnicode && toUnicode.TryGet(ref code, out ByteArraySegment unicodeBytes))
				return ConvertToId(unicodeBytes);
			else
				return code[0];
		}

		public override int GetId(ref ByteArraySegment code)
		{
			// The code is narrowed to one byte, so a caller that resumes at code.NextOffset
			// advances one byte per glyph.
			code = new ByteArraySegment(code.Offset, code.Offset + 1, code.Array);
			return code[0];
		}

		public override int GetId(char character) => (byte) character;

		public override ByteArraySegment GetCode(int id) => new ByteArraySegment(new[] { (byte) id });
	}

	private class PdfCompositeFontUnicodeCalculator : PdfUnicodeCalculator
	{
		/// <summary>
		/// This is a per-thread two-byte scratch buffer, so concurrent threads never share it; its
		/// contents are valid only until the next lookup on the same thread.
		/// </summary>
		[ThreadStatic]
		private static ByteArraySegment cidCode;

		private readonly PdfType0Font compositeFont;

		public PdfCompositeFontUnicodeCalculator(PdfType0Font compositeFont)
		{
			this.compositeFont = compositeFont;
		}

		/// <summary>
		/// The buffer is allocated lazily, because a thread-static field initializer would run only
		/// on the first thread.
		/// </summary>
		private static ByteArraySegment CidCode => cidCode.Array != null
			? cidCode
			: cidCode = new ByteArraySegment(new byte[2]);

		public override void Calculate(int id, ByteArraySegment code, StringBuilder unicodeBuilder)
		{
			int length = 0;

			// If both ToUnicode and Encoding.ToUnicode are available, prefer ToUnicode.
			if (compositeFont.ToUnicode != null)
			{
				if (compositeFont.ToUnicode.TryGet(ref code, out var unicodeBytes))
				{
					length = UTF16BEEncoding.Append(unicodeBuilder, unicodeBytes);
				}
				// Some non-embedded glyphs have two-byte codes that start with zero.
				// In that case, a ToUnicode cmap can contain just mapping of the second byte.
				else if (code.Count == 2 && code[0] == 0)
				{
					ByteArraySegment secondByte = code.GetRange(1, 1);
					if (compositeFont.ToUnicode.TryGet(ref secondByte, out unicodeBytes))
						length = UTF16BEEncoding.Append(unicodeBuilder, unicodeBytes);
				}
			}
			else if (compositeFont.EncodingToUnicode != null)
			{
				// The id is written as big-endian bytes, so 0x0123 becomes [0x01, 0x23], and that
				// key is looked up in EncodingToUnicode.
				ByteArraySegment cidCode = CidCode;
				cidCode.Array![0] = (byte) (id >> 8);
				cidCode.Array[1] = (byte) (id & 0xFF);

				if (compositeFont.EncodingToUnicode.TryGet(ref cidCode, out var unicodeBytes))
				{
					length = UTF16BEEncoding.Append(unicodeBuilder, unicodeBytes);
				}
			}

			if (length == 0)
			{
				UnicodeDefined = false;

				// Append replacement character to the string builder.
				unicodeBuilder.Append('\uFFFD');
				length = 1;
			}
		}

		public override int GetUnicodeId(ref ByteArraySegment code)
		{
			if (compositeFont.ToUnicode != null)
			{
				if (compositeFont.ToUnicode.TryGet(ref code, out ByteArraySegment unicodeBytes))
				{
					return ConvertToId(unicodeBytes);
				}
				// Some non-embedded glyphs have two-byte codes that start with zero.
				// In that case, a ToUnicode cmap can contain just mapping of the second byte.
				else if (code.Count == 2 && code[0] == 0)
				{
					ByteArraySegment secondByte = code.GetRange(1, 1);
					if (compositeFont.ToUnicode.TryGet(ref secondByte, out unicodeBytes))
						return ConvertToId(unicodeBytes);
				}
			}
			else if (compositeFont.EncodingToUnicode != null)
			{
				// GetId narrows code to one glyph before the id is turned into the two-byte lookup
				// key.
				int id = GetId(ref code);

				ByteArraySegment cidCode = CidCode;
				cidCode.Array![0] = (byte) (id >> 8);
				cidCode.Array[1] = (byte) (id & 0xFF);

				if (compositeFont.EncodingToUnicode.TryGet(ref cidCode, out ByteArraySegment unicodeBytes))
					return ConvertToId(unicodeBytes);
			}

			// 0 is returned when neither ToUnicode nor EncodingToUnicode maps the code.
			return 0;
		}

		public override int GetId(ref ByteArraySegment code)
		{
			// The encoding CMap gives the byte length of the code at this position; a value of 0
			// or less means no valid code starts here.
			int codeLength = compositeFont.Encoding!.GetCodeLength(ref code);

			if (codeLength > 0)
			{
				code = new ByteArraySegment(code.Offset, code.Offset + codeLength, code.Array);

				if (compositeFont.Encoding.TryGet(ref code, out int id))
					return id;
				
				// Non-embedded glyphs may not be included in cmap.
				// Thus, we use EncodingToUnicode to check if ToUnicode should be used for it.
				if (compositeFont.EncodingToUnicode != null && compositeFont.Encoding.TryGetNotDef(ref code, out var notDef))
					return notDef;
			}

			// Return replacement character glyph ID.
			code = new ByteArraySegment(code.Offset, code.Offset + 1, code.Array);
			// On failure exactly one byte is consumed so parsing can continue, and the id becomes
			// 65533 because GetId(char) returns the character value.
			return GetId('\uFFFD');
		}

		public override int GetId(char character) => character;

		/// <summary>
		/// The id is encoded as two big-endian bytes, matching the key layout used for
		/// EncodingToUnicode.
		/// </summary>
		public override ByteArraySegment GetCode(int id) => new ByteArraySegment(new[] { (byte) (id >> 8), (byte) (id & 0xFF) });
	}

	private class PdfNullUnicodeCalculator : PdfUnicodeCalculator
	{
		/// <summary>
		/// One shared instance is used; Calculate appends nothing and never clears UnicodeDefined,
		/// so Calculate(id, code) returns an empty string.
		/// </summary>
		public static PdfNullUnicodeCalculator Instance { get; } = new PdfNullUnicodeCalculator();

		public override void Calculate(int id, ByteArraySegment code, StringBuilder unicodeBuilder)
		{
		}

		public override int GetUnicodeId(ref ByteArraySegment code) => default;
		
		public override int GetId(ref ByteArraySegment code) => default;

		public override int GetId(char character) => default;

		public override ByteArraySegment GetCode(int id) => default;
	}
}
