/*
 * Builds a map from single-byte character codes to Unicode strings out of a font's Differences
 * array, using a glyph-name table parsed once from an embedded resource, and decodes text through
 * that map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using External.Pdf.Fixed;

namespace External.Fixed.Content
{
	internal sealed class FontEncoding
	{
		private readonly IDictionary<char, string> codeToGlyph;

		private FontEncoding(IDictionary<char, string> codeToGlyph)
		{
			this.codeToGlyph = codeToGlyph;
		}

		private static readonly IDictionary<string, string> glyphToString = CreateGlyphToString();

		private static IDictionary<string, string> CreateGlyphToString()
		{
			using (var reader = new StringReader(Resources.glyphlist))
			{
				var dictionary = new Dictionary<string, string>();
				var buffer = new StringBuilder();
				// Each non-comment line is split at ';' into a glyph name and space-separated hex
				// code units, which are joined into one string.
				for (string line; (line = reader.ReadLine()) != null; )
				{
					if (line.StartsWith("#", StringComparison.Ordinal))
						continue;

					var parts = line.Split(';');
					var chars = parts[1].Split(' ');

					buffer.Length = 0;
					foreach (var cc in chars)
						buffer.Append((char)int.Parse(cc, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo));

					dictionary.Add(parts[0], buffer.ToString());
				}

				return dictionary;
			}
		}

		public static FontEncoding Read(Dictionary dictionary)
		{
			if (dictionary == null)
				return null;

			var differences = dictionary.GetArray("Differences");
			if (differences == null)
				return null;

			var map = new Dictionary<char, string>();

			// An integer sets the code of the next name, so it is stored minus one and each name
			// increments first: [32, a, b] gives a at 32 and b at 33.
			int index = -1;
			for (int i = 0; i < differences.Count; i++)
			{
				var item = differences[i];

				if (item is int)
				{
					index = ((int)item) - 1;
					continue;
				}

				var name = item as string;
				if (name != null)
				{
					index++;

					string value;
					// Names absent from the table still use up a code.
					if (glyphToString.TryGetValue(name, out value))
						map.Add((char)index, value);
				}
			}

			if (map.Count == 0)
				return null;

			return new FontEncoding(map);
		}

		/// <summary>
		/// Codes without an entry pass through unchanged; mapped codes may expand to several
		/// characters.
		/// </summary>
		public string Decode(string encoded)
		{
			var builder = new StringBuilder();
			foreach (char cc in encoded)
			{
				string value;
				builder.Append(codeToGlyph.TryGetValue(cc, out value) ? value : cc.ToString());
			}

			return builder.ToString();
		}
	}
}
