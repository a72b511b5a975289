/*
 * Calculator writer settings: NewLineOnOperation enables line breaks after operators, and
 * MinCompressionSize (256 by default) is the length that data must exceed before compression is
 * added.
 */
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using System.Diagnostics;

namespace GemBox.Pdf.Functions.IO
{
	sealed internal class PdfPostScriptCalculatorWriterSettings : PdfWriterSettings
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal const int MinCompressionSizeConstant = 256;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool NewLineOnOperation { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int MinCompressionSize { get; set; } = 256;

		internal PdfPostScriptCalculatorWriterSettings() : base(PdfCharInfo.Lf, 7, true, false, false, false, false, false)
        {
		}
	}
}
