/*
 * Converts characters to and from glyph-style names, parses space-separated option text into
 * property slots, maps enums to and from binary or integer codes through per-type caches, and
 * provides matrix helpers for bounds, validity checks and edge-perspective transforms. NameCodec
 * builds its char-to-name table lazily on the first GetNameForChar call. Its decode path cuts a
 * name at the first '.', splits the rest at each '_', and tries each piece against the lookup
 * tables before the uniXXXX and uXXXX hex forms. The rule parsers all offer the whole text to
 * TokenParser.TryDispatchKeyword first; otherwise they fill a NameTable2 token by token and apply
 * it only if no token is rejected. A small stream base class, a plain node record and a VBA
 * project writer complete the code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using System.Xml;
using GemBox.Presentation.Vba;

internal static class NameCodec
{
	public static ByteSegment GetNameForChar(char z)
	{
		// Lazy initialization.
		if (reverseDictionary == null)
		{
			var dictionary = new Dictionary<char, ByteSegment>();

			foreach (var pair in charToSymbolNameDictionary)
			{
				if (!dictionary.ContainsKey(pair.Value))
					dictionary.Add(pair.Value, pair.Key);
			}

			foreach (var pair in charToMacSymbolNameDictionary)
			{
				if (!dictionary.ContainsKey(pair.Value))
					dictionary.Add(pair.Value, pair.Key);
			}

			reverseDictionary = dictionary;
		}

		ByteSegment result;

		if (!reverseDictionary.TryGetValue(z, out result))
		{
			// A char missing from both tables gets a generated name: "uni" plus four uppercase hex
			// digits, so 0x20AC gives uni20AC. Surrogate values 0xD800–0xDFFF fail this test and
			// fall through, returning a default ByteSegment.
			if ((z >= 0 && z <= 0xD7FF) || (z >= 0xE000 && z <= 0xFFFF))
				return new ByteSegment(new byte[] { (byte)'u', (byte)'n', (byte)'i', ToAsciiCode(z >> 12), ToAsciiCode(z >> 8 & 15), ToAsciiCode(z >> 4 & 15), ToAsciiCode(z & 15) });
		}

		return result;
	}


	public static StringBuilder AppendEncodedName(BinarySequence m, bool createMacSymbols, StringBuilder r)
	{
		// Only the part before the first '.' is encoded, and every '_'-separated piece of it is
		// appended in order.
		foreach (var symbolName in SplitSymbolName(GetRootSymbolName(m.GetSegment())))
			AppendSymbol(symbolName, createMacSymbols, r);

		return r;
	}


	internal static StringBuilder AppendEncodedName(ByteSegment qualifiedName, bool createMacSymbols, StringBuilder r)
	{
		foreach (var symbolName in SplitSymbolName(GetRootSymbolName(qualifiedName)))
			AppendSymbol(symbolName, createMacSymbols, r);

		return r;
	}


	private static ByteSegment GetRootSymbolName(ByteSegment m)
	{
		// Scans bejw from beju up to, but not including, bejv. At the first '.' it returns the
		// bytes before it; with no '.', the segment comes back whole.
		for (var i = m.beju; i < m.bejv; i++)
		{
			if (m.bejw[i] == '.')
				return new ByteSegment(m.beju, i, m.bejw);
		}
		return m;
	}


	private static IEnumerable<ByteSegment> SplitSymbolName(ByteSegment m)
	{
		int limitLast = m.beju;

		// An empty piece is yielded for a leading '_' or for two '_' in a row. A trailing '_'
		// yields nothing more, because of the limitLast check after the loop.
		for (int i = m.beju; i < m.bejv; i++)
		{
			if (m.bejw[i] != '_')
				continue;

			yield return new ByteSegment(limitLast, i, m.bejw);

			limitLast = i + 1;
		}

		if (limitLast < m.bejv)
			yield return new ByteSegment(limitLast, m.bejv, m.bejw);
	}


	private static bool AppendSymbol(ByteSegment m, bool createMacSymbols, StringBuilder r)
	{
		// The decoders are tried in this order: the Mac-only table (when requested), then the main
		// tables, then uniXXXX, then uXXXX–uXXXXXX. If all of them fail, false is returned and
		// nothing is appended, so the piece is silently dropped.
		return AppendUnmapped(m, createMacSymbols, r) ||
			AppendWin(m, r) ||
			TryDecodeUniName(m, r) ||
			TryDecodeUniValue(m, r);
	}


	private static bool AppendUnmapped(in ByteSegment m, bool createMacSymbols, StringBuilder r)
	{
		if (createMacSymbols && charToMacSymbolNameUnmapped.TryGetValue(m, out var c))
		{
			r.Append(c);
			return true;
		}
		return false;
	}


	private static bool AppendWin(in ByteSegment m, StringBuilder r)
	{
		if (charToSymbolNameDictionary.TryGetValue(m, out var c))
		{
			// A table hit in the private-use range 0xE000–0xF8FF is replaced by the Mac table's
			// char for the same name when that table has one. Otherwise the main table's char is
			// kept.
			r.Append(c >= 0xe000 && c <= 0xf8ff && charToMacSymbolNameDictionary.TryGetValue(m, out var x) ? x : c);
			return true;
		}

		string xString;
		// This fallback covers names that map to more than one character.
		if (charToStringSymbolNameDictionary.TryGetValue(m, out xString))
		{
			r.Append(xString);
			return true;
		}
		return false;
	}


	internal static bool TryDecodeUniName(in ByteSegment m, StringBuilder r)
	{
		var m1 = m;
		var mLength = m1.bejy();

		// Accepts "uni" followed by one or more groups of exactly four hex digits. For example,
		// uni0041 is 7 bytes long, and 7 - 3 = 4 is a multiple of 4.
		if (mLength >= 3 + 4 && ((mLength - 3) & 3) == 0 && m1[0] == 'u' && m1[1] == 'n' && m1[2] == 'i')
		{
			var xLast = 0;

			for (var i = m.beju + 3; i < m.bejv; i += 4)
			{
				var x = 0;

				for (var j = 0; j < 4; j++)
				{
					int xJ;

					// TryToHex accepts only 0–9 and uppercase A–F, so lowercase hex digits make
					// the group invalid.
					if (TryToHex(m.bejw[i + j], out xJ))
						x |= xJ << ((3 - j) * 4);
					else
					{
						x = -1;
						break;
					}
				}

				if ((x >= 0 && x <= 0xD7FF) || (x >= 0xE000 && x <= 0xFFFF))
				{
					r.Append((char)x);
					xLast++;
				}
				else
				{
					// An invalid or surrogate group undoes every char this call has already
					// appended. The builder is left exactly as it was on entry.
					r.Length -= xLast;
					return false;
				}
			}

			return true;
		}

		return false;
	}


	internal static bool TryDecodeUniValue(in ByteSegment m, StringBuilder r)
	{
		var m1 = m;
		// mLength counts the hex digits after the leading 'u'. Between 4 and 6 digits are allowed,
		// so u0041 and u1F600 qualify.
		var mLength = m1.bejy() - 1;

		if (mLength >= 4 && mLength <= 6)
		{
			m1 = m;

			if (m1[0] == 'u')
			{
				var x = 0;
				// Each digit is shifted into place from the most significant end. With 5 digits,
				// the first is shifted left by 16 bits.
				var shift = (mLength - 1) * 4;

				for (var i = 0; i < mLength; i++)
				{
					m1 = m;

					int xJ;

					if (TryToHex(m1[i + 1], out xJ))
						x |= xJ << (shift - (i * 4));
					else
					{
						x = -1;
						break;
					}
				}

				// Values up to 0x10FFFF are accepted, but surrogates are not. Values at or above
				// 0x10000 are written as a UTF-16 pair: 0x1F600 becomes 0xF600, giving 0xD83D and
				// 0xDE00.
				if ((x >= 0 && x <= 0xD7FF) || (x >= 0xE000 && x <= 0x10FFFF))
				{
					if (x < 0x10000)
						r.Append((char)x);
					else
					{
						x = x - 0x10000;
						r.Append((char)((x / 0x400) + 0xD800));
						r.Append((char)((x % 0x400) + 0xDC00));
					}
					return true;
				}
			}
		}

		return false;
	}


	private static bool TryToHex(byte c, out int h)
	{
		if (c >= '0' && c <= '9')
		{
			h = c - '0';
			return true;
		}
		else if (c >= 'A' && c <= 'F')
		{
			h = (c - 'A') + 0xA;
			return true;
		}

		h = 0;
		return false;
	}


	/// <summary>
	/// Returns 0 for anything outside 0–15. Callers mask or shift their input to four bits first.
	/// </summary>
	private static byte ToAsciiCode(int n)
	{
		if (n >= 0 && n <= 9)
			return (byte)(n + '0');
		else if (n >= 0xA && n <= 0xF)
			return (byte)((n - 0xA) + 'A');

		return 0;
	}


	private static IEnumerable<string> ReadLines(string resourceName)
	{
		// Lines are read as ASCII and yielded lazily; lines starting with '#' are skipped. The
		// reader, and with it the stream, is disposed when enumeration finishes or the enumerator
		// is disposed.
		var stream = ResourceLoader2.bwyi(typeof(NameCodec).Assembly, StringTable.bvwc(-1061109455), resourceName);

		using (var reader = new StreamReader(stream, Encoding.ASCII))
		{
			string line;

			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith('#'))
					continue;

				yield return line;
			}
		}
	}


	/// <summary>
	/// These are the forward tables from a name's bytes to a char, used when decoding. The Mac-only
	/// table is consulted only when createMacSymbols is set, while the string table holds names
	/// that decode to several chars.
	/// </summary>
	private static readonly Dictionary<ByteSegment, char> charToSymbolNameDictionary;
	private static readonly Dictionary<ByteSegment, char> charToMacSymbolNameDictionary;
	private static readonly Dictionary<ByteSegment, char> charToMacSymbolNameUnmapped;
	private static readonly Dictionary<ByteSegment, string> charToStringSymbolNameDictionary;
	/// <summary>
	/// This is the cache built on the first GetNameForChar call. It stays null until then.
	/// </summary>
	private static Dictionary<char, ByteSegment> reverseDictionary;
}


internal sealed class EmptyNamedElement : ElementBase
{
	/// <summary>
	/// Built with an empty name. avpi and avpg are set right after the base constructor runs.
	/// </summary>
	internal EmptyNamedElement(RenderContext context) : base(string.Empty, context)
	{
		this.avpi(CompressionType.DE_RED);
		this.avpg(ColorModel2.STGTY_INVALID);
	}
}


internal static class NameRuleParser
{
	public static void ApplyNameRules(string text, PropertySet2 properties, ConfigContext context)
	{
		// Each of the three slots starts as null, and a token fills at most the slot its kind
		// selects.
		var requestedNames = new NameTable2() { { StringTable.bvwc(-1060916865), (string)null }, { StringTable.bvwc(-1060916965), (string)null }, { StringTable.bvwc(-1060916926), (string)null } };
		if (TokenParser.TryDispatchKeyword(text, properties, requestedNames.Keys, context))
			return;

		int col = 0;
		string value;

		// A value token goes to the second slot, and a bare word goes to the first or third slot
		// by its kind. An unknown word, or a value that bdth rejects, abandons the whole text
		// without applying anything. A token that cannot be read simply ends the loop, and the
		// slots collected so far are still applied.
		while (TokenParser.SkipWhitespace(text, ref col))
		{
			if (TokenParser.ReadValueToken(text, ref col, out value))
			{
				if (!requestedNames.bdth(StringTable.bvwc(-1060916965), value))
					return;
			}
			else if (TokenParser.ReadToken(text, ref col, out value, false))
			{
				if (IsAutoText(value))
				{
					if (!requestedNames.bdth(StringTable.bvwc(-1060916865), value))
						return;
				}
				else if (IsDocumentProperty(value))
				{
					if (!requestedNames.bdth(StringTable.bvwc(-1060916926), value))
						return;
				}
				else return;
			}
			else break;
		}

		properties.SetValues(requestedNames, context);
	}


	private static bool IsAutoText(string s)
	{
		if (s == StringTable.bvwc(-1060655290) || s == StringTable.bvwc(-1060915537) || s == StringTable.bvwc(-1060926752) || s == StringTable.bvwc(-1060915534))
			return true;
		return false;
	}


	private static bool IsDocumentProperty(string s)
	{
		if (s == StringTable.bvwc(-1060870098) || s == StringTable.bvwc(-1060927184) || s == StringTable.bvwc(-1060927186) || s == StringTable.bvwc(-1060927197) || s == StringTable.bvwc(-1060926729))
			return true;
		return false;
	}
}


internal static class LocaleRuleParser
{
	private static bool IsAnimationOrStyleOption(string value)
	{
		if (value == StringTable.bvwc(-1060919526) || value == StringTable.bvwc(-1060919444) || value == StringTable.bvwc(-1060919426) || value == StringTable.bvwc(-1060919437))
			return true;
		return false;
	}


	private static bool IsColorOption(string value)
	{
		if (value == StringTable.bvwc(-1060919464) || value == StringTable.bvwc(-1060868945) || value == StringTable.bvwc(-1060915027))
			return true;
		return false;
	}

	public static void ApplyLocaleRules(string text, PropertySet2 properties, ConfigContext context)
	{
		// Two whole-text values are handled directly and set all three properties without
		// tokenizing.
		if (text == StringTable.bvwc(-1060669550))
		{
			properties.SetValue(StringTable.bvwc(-1060915016), StringTable.bvwc(-1060862849), context);
			properties.SetValue(StringTable.bvwc(-1060915064), StringTable.bvwc(-1060862849), context);
			properties.SetValue(StringTable.bvwc(-1060915046), StringTable.bvwc(-1060669550), context);
			return;
		}
		else if (text == StringTable.bvwc(-1060655290))
		{
			properties.SetValue(StringTable.bvwc(-1060915016), StringTable.bvwc(-1060742271), context);
			properties.SetValue(StringTable.bvwc(-1060915064), StringTable.bvwc(-1060742271), context);
			properties.SetValue(StringTable.bvwc(-1060915046), StringTable.bvwc(-1060669550), context);
			return;
		}

		var requestedNames = new NameTable2() { { StringTable.bvwc(-1060915016), (string)null }, { StringTable.bvwc(-1060915064), (string)null }, { StringTable.bvwc(-1060915046), (string)null } };
		if (TokenParser.TryDispatchKeyword(text, properties, requestedNames.Keys, context))
			return;

		// The literal or a number with a unit fills the third slot. A plain number goes to the
		// first slot; if bdth rejects it there, the second slot is tried, and only when both
		// reject is the text abandoned. Any other token abandons the text without applying values.
		foreach (var value in TokenParser.SplitBySpace(text))
		{
			if (value == StringTable.bvwc(-1060669550) || TokenParser.TryParseDoubleWithUnit(value, out double valueAsDouble, out var unit))
			{
				if (!requestedNames.bdth(StringTable.bvwc(-1060915046), value))
					return;
			}
			else if (TokenParser.TryParseDouble(value, out valueAsDouble))
			{
				if (!requestedNames.bdth(StringTable.bvwc(-1060915016), value) &&
					!requestedNames.bdth(StringTable.bvwc(-1060915064), value)
				)
					return;
			}
			else return;
		}

		properties.SetValues(requestedNames, context);
	}


	public static void ApplyGroupRules(string text, PropertySet2 properties, ConfigContext context)
	{
		var requestedNames = new NameTable2() { { StringTable.bvwc(-1060914965), (string)null }, { StringTable.bvwc(-1060914960), (string)null } };
		if (TokenParser.TryDispatchKeyword(text, properties, requestedNames.Keys, context))
			return;

		// Each token must belong to one of the two option sets. Otherwise nothing is applied.
		foreach (var value in TokenParser.SplitBySpace(text))
		{
			if (IsAnimationOrStyleOption(value))
			{
				if (!requestedNames.bdth(StringTable.bvwc(-1060914965), value))
					return;
			}
			else if (IsColorOption(value))
			{
				if (!requestedNames.bdth(StringTable.bvwc(-1060914960), value))
					return;
			}
			else return;
		}

		properties.SetValues(requestedNames, context);
	}
}


internal sealed class LayoutNode2
{
	/// <summary>
	/// Plain mutable record with no methods, so any consistency among the link fields is up to the
	/// code that fills them.
	/// </summary>
	public BrushValue Fill;
	public BrushValue Stroke;
	public long Id;
	public double Scale;
	public int Width;
	public int Height;
	public int Level;
	public PathData Transform;
	public LayoutNode2 Parent;
	public LayoutNode2 FirstChild;
	public LayoutNode2 LastChild;
	public LayoutNode2 PreviousSibling;
	public LayoutNode2 NextSibling;
	public ColorValue4 Color;
	public FontInfo Font;
	internal bool IsProcessed;
	internal LinkInfo Link;
}


internal static class EnumMapper
{
	public static BinarySequence ToInvCode<TEnum>(TEnum value) where TEnum : struct, Enum
	{
		BinarySequence r;
		// Instance is created once per TEnum on first use. Its tables are shared by every later
		// call for that enum type.
		if (EnumMapper.InvEnumCache<TEnum>.Instance.EnumToCode.TryGetValue(value, out r))
			return r;

		// A value with no mapped code throws instead of returning a default.
		throw new NotSupportedException(MessageFormatter2.nyu((object)value, typeof(TEnum).Name));
	}


	public static PdfInteger ToHuxCode<TEnum>(TEnum value) where TEnum : struct, Enum
	{
		PdfInteger r;
		if (EnumMapper.HuxEnumCache<TEnum>.Instance.EnumToCode.TryGetValue(value, out r))
			return r;

		throw new NotSupportedException(MessageFormatter2.nyu((object)value, typeof(TEnum).Name));
	}


	public static TEnum? ParseCode<TEnum>(BinarySequence code) where TEnum : struct, Enum
	{
		return EnumMapper.InvEnumCache<TEnum>.Instance.FindEnum(code);
	}


	public static TEnum? ParseCode<TEnum>(PdfInteger code) where TEnum : struct, Enum
	{
		return EnumMapper.HuxEnumCache<TEnum>.Instance.FindEnum(code);
	}


	private sealed class HuxEnumCache<TEnum> where TEnum : struct, Enum
	{
		private readonly TEnum? defaultValue;

		public readonly Dictionary<TEnum, PdfInteger> EnumToCode;

		private readonly Dictionary<PdfInteger, TEnum> codeToEnum;

		public static readonly EnumMapper.HuxEnumCache<TEnum> Instance = new EnumMapper.HuxEnumCache<TEnum>();

		/// <summary>
		/// Returns null for a null code and defaultValue for a code that is not in the table.
		/// Callers can therefore tell "no code" apart from "unknown code".
		/// </summary>
		public TEnum? FindEnum(PdfInteger code)
		{
			if (code != null)
			{
				if (!codeToEnum.TryGetValue(code, out TEnum value))
					return defaultValue;

				return value;
			}

			return null;
		}
	}


	private sealed class InvEnumCache<TEnum> where TEnum : struct, Enum
	{
		private readonly TEnum? defaultValue;

		public readonly Dictionary<TEnum, BinarySequence> EnumToCode;
		private readonly Dictionary<BinarySequence, TEnum> codeToEnum;

		public static readonly EnumMapper.InvEnumCache<TEnum> Instance = new EnumMapper.InvEnumCache<TEnum>();

		public TEnum? FindEnum(BinarySequence code)
		{
			if (code != null)
			{
				if (!codeToEnum.TryGetValue(code, out TEnum value))
					return defaultValue;

				return value;
			}

			return null;
		}
	}
}


internal abstract class EncodedStreamBase
{
	/// <summary>
	/// CloseStream closes stream only when ownsStream is set, so a caller-supplied stream is left
	/// open.
	/// </summary>
	protected bool ownsStream;
	protected Stream stream;
	protected LzwParameters source;
	protected EndianBitConverter encoder;

	internal abstract ulong ComputeChecksum();

	protected EncodedStreamBase()
	{
	}


	internal void ConfigureEncoder(bool littleEndian)
	{
		this.encoder = new EndianBitConverter(littleEndian);
	}


	internal void SetSource(LzwParameters parameters)
	{
		this.source = parameters;
	}

	public void CloseStream()
	{
		if (stream != null && ownsStream)
			stream.Close();
	}
}


internal static class MatrixMath
{
	public static bool IsInvalidTransform(Matrix3x2 matrix)
	{
		// Reports a matrix as unusable if any element is NaN or its determinant lies strictly
		// within NumericLimits.Epsilon of zero, meaning it cannot be reliably inverted.
		return HasNaN(matrix) || IsNearZero(matrix.GetDeterminant());
	}


	public static bool IsInvalidTransform(Matrix4x4 matrix)
	{
		return HasNaN(matrix) || IsNearZero(matrix.GetDeterminant());
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static bool IsNearZero(float value)
	{
		return value > -NumericLimits.Epsilon && value < NumericLimits.Epsilon;
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool HasNaN(Matrix3x2 matrix)
	{
		return float.IsNaN(matrix.M11) || float.IsNaN(matrix.M12) || float.IsNaN(matrix.M21) || float.IsNaN(matrix.M22) || float.IsNaN(matrix.M31) || float.IsNaN(matrix.M32);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool HasNaN(Matrix4x4 matrix)
	{
		return float.IsNaN(matrix.M11) || float.IsNaN(matrix.M12) || float.IsNaN(matrix.M13) || float.IsNaN(matrix.M14) || float.IsNaN(matrix.M21) || float.IsNaN(matrix.M22) || float.IsNaN(matrix.M23) || float.IsNaN(matrix.M24) || float.IsNaN(matrix.M31) || float.IsNaN(matrix.M32) || float.IsNaN(matrix.M33) || float.IsNaN(matrix.M34) || float.IsNaN(matrix.M41) || float.IsNaN(matrix.M42) || float.IsNaN(matrix.M43) || float.IsNaN(matrix.M44);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Vector2 TransformPoint(float x, float y, Matrix4x4 matrix)
	{
		var v1 = Vector4.Transform(new Vector4(x, y, 0, 1), matrix);

		// Divides by W for the perspective effect, but W is first clamped to at least 1e-7. With W
		// = 0.5 the point (2, 3) becomes (4, 6); with W of zero or below, the coordinates are
		// multiplied by 10^7.
		return new Vector2(v1.X, v1.Y) / MathF.Max(v1.W, 0.0000001f);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix3x2 CreateLeftAlignMatrix(float angle, BoxSize size)
	{
		// Rotates by an angle in degrees about Metrics.acsd, while CreateRightAlignMatrix uses
		// radians. The two skew variants below differ the same way.
		return InvertAlignedTransform(new BoxRect(Anchor2.wgk, size), MatrixFactory.RotateDegreesAbout(angle, Metrics.acsd));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix3x2 CreateRightAlignMatrix(float angle, BoxSize size)
	{
		return InvertAlignedTransform(new BoxRect(Anchor2.wgk, size), MatrixFactory.RotateRadiansAbout(angle, Metrics.acsd));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix3x2 CreateTopAlignMatrix(float x, float y, BoxSize size)
	{
		return InvertAlignedTransform(new BoxRect(Anchor2.wgk, size), MatrixFactory.SkewDegreesAbout(x, y, Metrics.acsd));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix3x2 CreateBottomAlignMatrix(float x, float y, BoxSize size)
	{
		return InvertAlignedTransform(new BoxRect(Anchor2.wgk, size), MatrixFactory.SkewRadiansAbout(x, y, Metrics.acsd));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix3x2 InvertAlignedTransform(BoxRect rect, Matrix3x2 matrix)
	{
		// System.Numerics applies products left to right, so the inverted product is: shift by
		// -rect/2, apply matrix, shift by +bounds/2. For example, with a 100×50 rect rotated 90°
		// into 50×100 bounds, the result is translate(-50,-25), then the rotation, then
		// translate(25,50).
		var origin = TransformToOrigin(rect, matrix);
		Matrix3x2.Invert(matrix, out var inverse);
		var toCenter = Matrix3x2.CreateTranslation(new Vector2((float)-origin.arik(), (float)-origin.arim()) * 0.5f);
		var fromCenter = Matrix3x2.CreateTranslation(new Vector2((float)rect.arik(), (float)rect.arim()) * 0.5f);
		Matrix3x2.Invert(toCenter * inverse * fromCenter, out var result);

		return result;
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static Matrix4x4 CreateEdgeMatrix(BoxSize size, AnchorPoint anchor, Alignment alignment, float factor)
	{
		// Builds a perspective matrix. M14 and M24 feed W, so W changes linearly across the box
		// and one edge shrinks by factor while the opposite edge stays fixed. For the Left anchor,
		// cafd must be nonzero; for Right and Bottom, factor must also be nonzero.
		var result = Matrix4x4.Identity;

		switch (anchor)
		{
			case AnchorPoint.Left:
				result.M11 = factor;
				result.M22 = factor;
				// Worked example with Left, LeftOrTop, cafd 100, caff 50 and factor 0.5. At x = 0,
				// W = 1, so that edge's y range 0..50 maps to 25..50. At x = 100, W = 0.5 and
				// every point maps back to itself.
				result.M14 = (factor - 1) / size.cafd();
				switch (alignment)
				{
					case Alignment.LeftOrTop:
						result.M12 = size.caff() * result.M14;
						result.M42 = size.caff() * (1f - factor);
						break;
					case Alignment.Both:
						// With Both, half the offset is used, so the shrunk edge stays centered
						// vertically (12.5..37.5 in the example above). With any other alignment
						// only the scale and W terms apply, and the shrunk edge keeps its top at
						// 0.
						result.M12 = size.caff() * 0.5f * result.M14;
						result.M42 = size.caff() * (1f - factor) / 2f;
						break;
				}
				break;

			case AnchorPoint.Top:
				result.M11 = factor;
				result.M22 = factor;
				result.M24 = (factor - 1) / size.caff();
				switch (alignment)
				{
					case Alignment.LeftOrTop:
						result.M21 = size.cafd() * result.M24;
						result.M41 = size.cafd() * (1f - factor);
						break;
					case Alignment.Both:
						result.M21 = size.cafd() * 0.5f * result.M24;
						result.M41 = size.cafd() * (1f - factor) * 0.5f;
						break;
				}
				break;

			case AnchorPoint.Right:
				// For Right, x is divided by factor and W grows from 1 to 1/factor across the
				// width. The left edge stays fixed, and the right edge becomes factor times its
				// length, placed bottom-aligned by LeftOrTop or centered by Both.
				result.M11 = 1f / factor;
				result.M14 = (1f - factor) / (size.cafd() * factor);
				switch (alignment)
				{
					case Alignment.LeftOrTop:
						result.M12 = size.caff() * result.M14;
						break;
					case Alignment.Both:
						result.M12 = size.caff() * 0.5f * result.M14;
						break;
				}
				break;

			case AnchorPoint.Bottom:
				result.M22 = 1f / factor;
				result.M24 = (1f - factor) / (size.caff() * factor);
				switch (alignment)
				{
					case Alignment.LeftOrTop:
						result.M21 = size.cafd() * result.M24;
						break;
					case Alignment.Both:
						result.M21 = size.cafd() * 0.5f * result.M24;
						break;
				}
				break;
		}

		return result;
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static BoxRect TransformToOrigin(BoxRect rect, Matrix3x2 matrix)
	{
		var transformed = TransformRect(rect, matrix);

		return new BoxRect(0, 0, transformed.arik(), transformed.arim());
	}


	public static BoxRect TransformRect(BoxRect rect, Matrix3x2 matrix)
	{
		// A default rect or an identity matrix is returned unchanged. Otherwise the four corners
		// are transformed and the axis-aligned box around them is returned.
		if (rect.Equals(default(BoxRect)) || Matrix3x2.Identity.Equals(matrix))
			return rect;

		var tt = Vector2.Transform(new Vector2((float)rect.ariw(), (float)rect.arit()), matrix);
		var tu = Vector2.Transform(new Vector2((float)rect.ariu(), (float)rect.arit()), matrix);
		var tv = Vector2.Transform(new Vector2((float)rect.ariw(), (float)rect.ariv()), matrix);
		var tw = Vector2.Transform(new Vector2((float)rect.ariu(), (float)rect.ariv()), matrix);

		return BoundingRect(tt, tu, tv, tw);
	}


	public static BoxSize TransformedSize(BoxSize size, Matrix3x2 matrix)
	{
		// Both size values must be positive. A default (all-zero) matrix is treated like identity
		// and returns size unchanged rather than collapsing it.
		Guard.IsTrue(size.cafd() > 0 && size.caff() > 0, StringTable.bvwc(-1060756008), StringTable.bvwc(-1060755586));

		if (matrix.Equals(default(Matrix3x2)) || matrix.Equals(Matrix3x2.Identity))
			return size;

		return ToSize(TransformRect(new BoxRect(Anchor2.wgk, size), matrix));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static BoxRect TransformRect(BoxRect rect, Matrix4x4 matrix)
	{
		if (rect.Equals(default(BoxRect)) || Matrix4x4.Identity.Equals(matrix))
			return rect;

		var tt = TransformPoint((float)rect.ariw(), (float)rect.arit(), matrix);
		var tu = TransformPoint((float)rect.ariu(), (float)rect.arit(), matrix);
		var tv = TransformPoint((float)rect.ariw(), (float)rect.ariv(), matrix);
		var tw = TransformPoint((float)rect.ariu(), (float)rect.ariv(), matrix);

		return BoundingRect(tt, tu, tv, tw);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static BoxSize TransformedSize(BoxSize size, Matrix4x4 matrix)
	{
		Guard.IsTrue(size.cafd() > 0 && size.caff() > 0, StringTable.bvwc(-1060756008), StringTable.bvwc(-1060755586));

		if (matrix.Equals(default(Matrix4x4)) || matrix.Equals(Matrix4x4.Identity))
			return size;

		return ToSize(TransformRect(new BoxRect(Anchor2.wgk, size), matrix));
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static BoxSize ToSize(BoxRect rect)
	{
		// Example: with arit -10 and ariv 40 the height is 40; with arit 5, arim 30 and ariv 35 it
		// is 35. A result of zero or less falls back to arim, and width follows the same rule.
		var height = rect.arit() < 0 ? rect.ariv() : Math.Max(rect.arim(), rect.ariv());
		var width = rect.ariw() < 0 ? rect.ariu() : Math.Max(rect.arik(), rect.ariu());

		if (height <= 0)
			height = rect.arim();
		if (width <= 0)
			width = rect.arik();

		return new BoxSize(width, height);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static BoxRect BoundingRect(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4)
	{
		// The arguments are passed to FillStyle.bpqp as left, top, right, bottom, and its result
		// becomes the BoxRect.
		var left = MathF.Min(v1.X, MathF.Min(v2.X, MathF.Min(v3.X, v4.X)));
		var top = MathF.Min(v1.Y, MathF.Min(v2.Y, MathF.Min(v3.Y, v4.Y)));
		var right = MathF.Max(v1.X, MathF.Max(v2.X, MathF.Max(v3.X, v4.X)));
		var bottom = MathF.Max(v1.Y, MathF.Max(v2.Y, MathF.Max(v3.Y, v4.Y)));

		return BoxRect.arje(FillStyle.bpqp(left, top, right, bottom));
	}
}


internal static class VbaProjectWriter
{
	public static void WriteVbaProject(VbaProject project, Stream stream)
	{
		// Stored bytes are written unchanged only when cevv is false and cevt really is a byte
		// array. A null or other value falls through to serializing cevx.
		if (!project.cevv() && project.cevt() is byte[] data)
			stream.Write(data, 0, data.Length);
		else
			StreamWriterUtil.vur(project.cevx(), stream);
	}
}
