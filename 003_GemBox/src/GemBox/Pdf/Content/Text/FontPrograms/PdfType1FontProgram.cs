/*
 * Reads the character-code-to-glyph-name encoding out of an embedded Type 1 font program, parsing
 * it on the first read of Encoding and caching the result through Defined. The parse reads the
 * whole stream as ASCII and cuts out the text between the first "/Encoding " and the next " def".
 * It then fills a 256-slot table from each "dup code /name put" entry. Explicit entries produce a
 * custom encoding, with every unfilled code mapped to the .notdef name, and a bare
 * StandardEncoding returns the standard encoding.
 */
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen;
using GemBox.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static GemBox.Pdf.Text.PdfEncodingExtensions;

namespace GemBox.Pdf.Content.Text.FontPrograms
{
	internal sealed class PdfType1FontProgram : PdfFontProgram
	{
		internal PdfType1FontProgram(Stream data)
			: base(data)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Regex encodingRegex = RegexHelper.Create("(?<=^|\\r)dup\\s+(?<code>\\d+)\\s*/(?<name>\\w+)\\s+put(?=\\r|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfSimpleFontEncoding?> encoding;

		public PdfSimpleFontEncoding? Encoding
		{
			get => (this.encoding.IsDefined ? this.encoding : (this.encoding = ParseEncoding(this.Data))).Value;
		}

		private static PdfSimpleFontEncoding? ParseEncoding(Stream data)
		{
			// Rewinds so the parse reads from the start of the program; the reader is never
			// disposed, so it does not close the stream.
			data.Position = 0;
			var reader = new StreamReader(data, System.Text.Encoding.ASCII, false);
			string text = reader.ReadToEnd();

			const string encodingStart = "/Encoding ";
			const string encodingEnd = " def";

			int start = text.IndexOf(encodingStart, StringComparison.Ordinal);
			if (start < 0)
				return default;

			start += encodingStart.Length;
			int end = text.IndexOf(encodingEnd, start, StringComparison.Ordinal);
			if (end < 0)
				return default;

			// Keeps the text from after "/Encoding " through the space that begins " def"; e.g.
			// "/Encoding StandardEncoding def" leaves "StandardEncoding ", which Trim handles
			// later.
			text = text[start..(end + 1)];

			var charCodeArr = new ByteArrayRefSegment[256];
			bool pdfBytesCollected = false;
			var bufferArrayRef = new ByteArrayRefBuilder();
			foreach (Match match in encodingRegex.Matches(text))
			{
				pdfBytesCollected = true;
				var groups = match.Groups;
				// Codes are parsed as byte, so a code above 255 is skipped. A later duplicate code
				// overwrites an earlier one.
				if (!byte.TryParse(groups["code"].Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out byte key))
					continue;
				charCodeArr[key] = PdfEncoding.ASCII.GetBytes(bufferArrayRef, groups["name"].Value);
			}

			// Any match at all, even one whose code was skipped, selects the explicit table over
			// StandardEncoding.
			if (pdfBytesCollected == true)
				return new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "Embedded Type1 font program encoding",
					charCodeArr.Select(item => item.ArrayRef != null ? item.ToByteArraySegment() : PdfSimpleFontEncodings.NotDefGlyphName.Value).ToArray());

			if (text.Trim() == "StandardEncoding")
				return PdfSimpleFontEncodings.Standard;

			// With neither dup entries nor StandardEncoding, every slot is empty, so all 256 codes
			// map to .notdef.
			return new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "Embedded Type1 font program encoding",
					charCodeArr.Select(item => item.ArrayRef != null ? item.ToByteArraySegment() : PdfSimpleFontEncodings.NotDefGlyphName.Value).ToArray());
		}
	}
}
