/*
 * Maps glyph names to Unicode text, and Unicode characters back to glyph names, using three name
 * tables that the static constructor loads once from a zipped resource. The ToString overloads cut
 * a name at its first period, split the rest on underscores and map each component in turn. Each
 * component tries the ZapfDingbats table (only when asked), then the glyph list tables, then a
 * uniXXXX pattern, then a uXXXX to uXXXXXX pattern. GetName builds a reverse table on its first
 * call and otherwise falls back to a generated uniXXXX name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Binary;
using GemBox.Compression;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text
{
	internal static class AdobeGlyphList
	{
		/// <summary>
		/// Names from glyphlist.txt whose value is one code point; names with several code points
		/// go to glyphlist2 instead.
		/// </summary>
		private static readonly IDictionary<ByteArraySegment, char> glyphlist = new Dictionary<ByteArraySegment, char>();
		private static readonly IDictionary<ByteArraySegment, char> aglfn = new Dictionary<ByteArraySegment, char>();
		private static readonly IDictionary<ByteArraySegment, char> zapfdingbats = new Dictionary<ByteArraySegment, char>();
		private static readonly IDictionary<ByteArraySegment, string> glyphlist2 = new Dictionary<ByteArraySegment, string>();

		/// <summary>
		/// Built by the first GetName call rather than in the static constructor.
		/// </summary>
		private static IDictionary<char, ByteArraySegment>? charToNameMap;

		public static ByteArraySegment? GetName(char ch)
		{
			if (charToNameMap == null)
			{
				// Construct reverse mappings.
				var map = new Dictionary<char, ByteArraySegment>();

				// glyphlist is copied first, so for a char shared by several names the first
				// glyphlist name enumerated wins; aglfn only fills chars that glyphlist lacks.
				foreach (var item in glyphlist)
					if (!map.ContainsKey(item.Value))
						map.Add(item.Value, item.Key);

				foreach (var item in aglfn)
					if (!map.ContainsKey(item.Value))
						map.Add(item.Value, item.Key);

				charToNameMap = map;
			}

			if (charToNameMap.TryGetValue(ch, out var result))
				return result;

			// Surrogate code units D800 to DFFF get no name and return null; an unlisted 0x1234
			// becomes the seven bytes uni1234, each nibble written by ToHex as an uppercase digit.
			if (
				(0x0000 <= ch && ch <= 0xD7FF) ||
				(0xE000 <= ch && ch <= 0xFFFF)
			)
			{
				return new ByteArraySegment(new byte[]
				{
					(byte)'u', (byte)'n', (byte)'i',
					ToHex(ch >> 12),
					ToHex((ch >> 8) & 0xF),
					ToHex((ch >> 4) & 0xF),
					ToHex(ch & 0xF)
				});
			}

			return null;
		}

		static AdobeGlyphList()
		{
			var binaryBuffer = new ByteArrayRefBuilder(54815);

			foreach (var item in LoadRowsFromResourceStream("glyphlist.txt"))
			{
				var unicodeName = PdfEncoding.ASCII.GetBytes(binaryBuffer, item[0]).ToByteArraySegment();
				// The value column may hold several space-separated hex code points;
				// Convert.ToChar throws for any above 0xFFFF.
				var unicodeValue = item[1].Split(' ').Select(item => Convert.ToChar(Convert.ToUInt32(item, 16))).ToArray();

				if (unicodeValue.Length == 1)
					glyphlist.Add(unicodeName, unicodeValue[0]);
				else
					glyphlist2.Add(unicodeName, new string(unicodeValue));
			}

			foreach (var item in LoadRowsFromResourceStream("aglfn.txt"))
			{
				// aglfn rows put the hex code first and the name second, the reverse of the other
				// two files; Add throws if a name repeats.
				var unicodeName = PdfEncoding.ASCII.GetBytes(binaryBuffer, item[1]).ToByteArraySegment();
				var unicodeValue = Convert.ToChar(Convert.ToUInt32(item[0], 16));

				aglfn.Add(unicodeName, unicodeValue);
			}

			foreach (var item in LoadRowsFromResourceStream("zapfdingbats.txt"))
			{
				var unicodeName = PdfEncoding.ASCII.GetBytes(binaryBuffer, item[0]).ToByteArraySegment();
				var unicodeValue = Convert.ToChar(Convert.ToUInt32(item[1], 16));

				zapfdingbats.Add(unicodeName, unicodeValue);
			}
		}

		/// <summary>
		/// Appends the decoded text to the caller's builder and returns that same builder;
		/// components that match no rule add nothing.
		/// </summary>
		public static StringBuilder ToString(PdfName characterName, bool isZapfDingbatsFont, StringBuilder value)
		{
			foreach (var component in SplitToComponents(GetBaseName(characterName.Value)))
				Map(component, isZapfDingbatsFont, value);

			return value;
		}

		internal static StringBuilder ToString(ByteArraySegment characterName, bool isZapfDingbatsFont, StringBuilder value)
		{
			foreach (var component in SplitToComponents(GetBaseName(characterName)))
				Map(component, isZapfDingbatsFont, value);

			return value;
		}

		/// <summary>
		/// Keeps the bytes before the first period, so a.sc maps as a; a name without a period is
		/// returned unchanged.
		/// </summary>
		private static ByteArraySegment GetBaseName(ByteArraySegment characterName)
		{
			for (int i = characterName.Offset; i < characterName.NextOffset; i++)
				if (characterName.Array![i] == '.')
					return new ByteArraySegment(characterName.Offset, i, characterName.Array!);

			return characterName;
		}

		/// <summary>
		/// f_f_i yields f, f and i; adjacent or leading underscores yield empty segments, which no
		/// rule accepts, and a trailing underscore adds nothing.
		/// </summary>
		private static IEnumerable<ByteArraySegment> SplitToComponents(ByteArraySegment baseName)
		{
			var offset = baseName.Offset;

			for (int i = baseName.Offset; i < baseName.NextOffset; i++)
			{
				if (baseName.Array![i] == '_')
				{
					yield return new ByteArraySegment(offset, i, baseName.Array!);
					offset = i + 1;
				}
			}

			if (offset < baseName.NextOffset)
				yield return new ByteArraySegment(offset, baseName.NextOffset, baseName.Array!);
		}

		/// <summary>
		/// Short-circuit order sets the priority: the first rule that appends ends the search.
		/// </summary>
		private static bool Map(ByteArraySegment component, bool isZapfDingbatsFont, StringBuilder value)
		{
			return
				TryZapfDingbatsMap(ref component, isZapfDingbatsFont, value) ||
				TryAglMap(ref component, value) ||
				TryInterpretAsUni(ref component, value) ||
				TryInterpretAsU(ref component, value);
		}

		private static bool TryZapfDingbatsMap(ref ByteArraySegment component, bool isZapfDingbatsFont, StringBuilder value)
		{
			if (isZapfDingbatsFont && zapfdingbats.TryGetValue(component, out char ch))
			{
				value.Append(ch);
				return true;
			}
			return false;
		}

		private static bool TryAglMap(ref ByteArraySegment component, StringBuilder value)
		{
			if (glyphlist.TryGetValue(component, out char ch))
			{
				// A private-use value from E000 to F8FF is replaced by the aglfn value for the
				// same name when aglfn has one.
				value.Append(ch is >= (char)0xE000 and <= (char)0xF8FF && aglfn.TryGetValue(component, out char alt) ? alt : ch);
				return true;
			}
			if (glyphlist2.TryGetValue(component, out string? str))
			{
				value.Append(str);
				return true;
			}
			return false;
		}

		private static bool TryInterpretAsUni(ref ByteArraySegment component, StringBuilder value)
		{
			var count = component.Count;
			// uni00410042 has 11 bytes and 11 minus 3 is 8, a multiple of 4, so it yields A then
			// B.
			if (
				// uni prefix and at least one uniXXXX, uniXXXXXXXX,
				// uniXXXXXXXXXXXX or uniXXXXXXXXXXXXXXXX component
				// (at least 7 and multiple of 4 chars).
				7 <= count && ((count - 3) & 3) == 0 &&
				component[0] == 'u' && component[1] == 'n' && component[2] == 'i'
			)
			{
				count = 0;
				for (int i = component.Offset + 3; i < component.NextOffset; i += 4)
				{
					var sum = 0;

					for (int j = 0; j < 4; j++)
					{
						if (TryFromHex(component.Array![i + j], out int num))
							sum |= num << (12 - 4 * j);
						else
						{
							sum = -1;
							break;
						}
					}

					if (
						(0x0000 <= sum && sum <= 0xD7FF) ||
						(0xE000 <= sum && sum <= 0xFFFF)
					)
					{
						value.Append((char)sum);
						count++;
					}
					else
					{
						// Removes the chars this component already appended, so a rejected name
						// leaves value unchanged; an invalid digit sets sum to -1 and lands here.
						value.Length -= count;
						return false;
					}
				}
				return true;
			}
			else
				return false;
		}

		private static bool TryInterpretAsU(ref ByteArraySegment component, StringBuilder value)
		{
			var count = component.Count - 1;
			if (
				// u prefix and at least one uXXXX, uXXXXX or uXXXXXX component
				// (not more than six chars and not less than four chars).
				4 <= count && count <= 6 &&
				component[0] == 'u'
			)
			{
				int sum = 0;
				// n is the shift for the first digit: u1F600 has count 5 and n 16, and the digits
				// build 0x1F600.
				int n = 4 * (count - 1);

				for (int i = 0; i < count; i++)
				{
					if (TryFromHex(component[i + 1], out int num))
						sum |= num << (n - 4 * i);
					else
					{
						sum = -1;
						break;
					}
				}

				if (
					(0x0000 <= sum && sum <= 0xD7FF) ||
					(0xE000 <= sum && sum <= 0x10FFFF)
				)
				{
					if (sum < 0x10000)
						value.Append((char)sum);
					else
					{
						// Values above FFFF become a UTF-16 pair: 0x1F600 minus 0x10000 is 0xF600,
						// giving D83D then DE00.
						sum -= 0x10000;

						value.Append((char)(sum / 0x400 + 0xD800));
						value.Append((char)(sum % 0x400 + 0xDC00));
					}
					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Only uppercase A to F are accepted, so a name like uni00e9 fails both the uni and u
		/// rules.
		/// </summary>
		private static bool TryFromHex(byte value, out int hex)
		{
			if (value is >= (byte)'0' and <= (byte)'9')
			{
				hex = value - '0';
				return true;
			}
			if (value is >= (byte)'A' and <= (byte)'F')
			{
				hex = value - 'A' + 0xA;
				return true;
			}
			hex = 0;
			return false;
		}

		private static byte ToHex(int hex)
		{
			if (0 <= hex && hex <= 9)
				return (byte)(hex + '0');
			if (10 <= hex && hex <= 15)
				return (byte)(hex - 10 + 'A');
			return 0;
		}

		/// <summary>
		/// Lines starting with # are skipped and each other line is split on semicolons; the reader
		/// is disposed when enumeration ends.
		/// </summary>
		private static IEnumerable<string[]> LoadRowsFromResourceStream(string entryName)
		{
			var manifestStream = typeof(AdobeGlyphList).Assembly.GetManifestResourceStream("GemBox.Pdf.Resources.agl-aglf.zip", entryName)!;
			using var reader = new StreamReader(manifestStream, Encoding.ASCII);

			string? line = null;

			while ((line = reader.ReadLine()) != null)
			{
				if (!line.StartsWith("#"))
					yield return line.Split(';');
			}
		}
	}
}
