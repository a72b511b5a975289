/*
 * Parses one embedded binary metrics resource into a font family model. ReadMetrics reads a family
 * name, two scaled values, a single named element, and then a list of font faces, each with style,
 * weight, six metrics, a name, per-glyph boxes and optional kerning pairs. Numbers are
 * little-endian 16-bit integers and most are divided by 1000, so a stored 750 becomes 0.75. Fields
 * are read strictly in stream order, so reordering any call changes the format.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class BuiltInFontMetricsProvider : NameProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string[] names = new string[1] { ResourceStrings.GetString(-1865146361) };

	[SpecialName]
	public override IEnumerable<string> GetNames()
	{
		return names;
	}

	public override FontFile __n81c18af3f6bc1f8f76debaa3(ResourceSource source)
	{
		// The stream is disposed once ReadMetrics has returned the finished model.
		using (Stream stream = source.OpenStream())
		{
			return ReadMetrics(stream, source);
		}
	}

	private static DocumentModel4 ReadMetrics(Stream stream, ResourceSource source)
	{
		DictionaryWrapper2 familyNames = new DictionaryWrapper2(new Dictionary<CultureKey, string> { 
		{
			CultureKey.cbzj(),
			ReadString(stream)
		} }, true);
		double valueA = (double)ReadInt16(stream) / 1000.0;
		double valueB = (double)ReadInt16(stream) / 1000.0;
		DocumentElement element = new DocumentElement();
		element.bqpo(ResourceStrings.GetString(-1865146241));
		element.bqpk(1.0);
		element.bqpm(ReadString(stream));
		DocumentElement[] elements = new DocumentElement[1] { element };
		int fontCount = ReadInt16(stream);
		LocalizedNamedItem[] fonts = new LocalizedNamedItem[fontCount];
		for (int i = 0; i < fontCount; i++)
		{
			FontStyle2 style = GemBox.Drawing.FontStyles.Normal;
			// Style code 1 means oblique and 2 italic; any other code keeps normal.
			switch (ReadInt16(stream))
			{
			case 1:
				style = GemBox.Drawing.FontStyles.Oblique;
				break;
			case 2:
				style = GemBox.Drawing.FontStyles.Italic;
				break;
			}
			FontWeight weight = new FontWeight(ReadInt16(stream));
			double advanceA = (double)ReadInt16(stream) / 1000.0;
			double advanceB = (double)ReadInt16(stream) / 1000.0;
			double extentA = (double)ReadInt16(stream) / 1000.0;
			double extentB = (double)ReadInt16(stream) / 1000.0;
			double ascent = (double)ReadInt16(stream) / 1000.0;
			double descent = (double)ReadInt16(stream) / 1000.0;
			string fontName = ReadString(stream);
			FontEffectCollection glyphs = new FontEffectCollection();
			int count = ReadInt16(stream);
			for (int j = 0; j < count; j++)
			{
				// Arguments are evaluated left to right, so the five values fill the box in stream
				// order; the last two box fields are fixed at zero.
				glyphs.Add(ReadChar(stream), new SpacingBox((double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, 0.0, 0.0));
			}
			Dictionary<int, double> kerning = null;
			count = ReadInt16(stream);
			if (count > 0)
			{
				kerning = new Dictionary<int, double>(count);
				for (int k = 0; k < count; k++)
				{
					// The first character forms the high 16 bits of the key, e.g. 'A' (0x41) then
					// 'V' (0x56) gives 0x00410056; with no pairs, kerning stays null.
					kerning.Add(ReadChar(stream) << 16 | ReadChar(stream), (double)ReadInt16(stream) / 1000.0);
				}
			}
			fonts[i] = new TextRun3(new FontKey2(style, weight, GemBox.Drawing.FontStretches.Normal), advanceA, advanceB, extentA, extentB, ascent, descent, fontName, glyphs, kerning);
		}
		return new DocumentModel4(valueA, valueB, familyNames, fonts, elements, source);
	}

	private static string ReadString(Stream stream)
	{
		// One length byte, then one byte per character, so a name holds at most 255 characters,
		// each in the range 0 to 255.
		char[] chars = new char[stream.ReadByte()];
		for (int i = 0; i < chars.Length; i++)
		{
			chars[i] = (char)stream.ReadByte();
		}
		return new string(chars);
	}

	private static char ReadChar(Stream stream)
	{
		int low = stream.ReadByte();
		return (char)(stream.ReadByte() << 8 | low);
	}

	private static short ReadInt16(Stream stream)
	{
		int low = stream.ReadByte();
		// Low byte comes first: bytes E8 03 give 1000, and FF FF gives -1 after the cast to short.
		return (short)(stream.ReadByte() << 8 | low);
	}
}
